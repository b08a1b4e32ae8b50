/*
 * A plain data record for one advisor entry: a type, a data name with its observed value, the
 * expected value, an expected procedure text and an UpgradeAdvisorItemType category. Its setters
 * raise no change notifications, so bound views are not refreshed by later edits. It has the same
 * member layout as SystemStatusModel, but the two types are distinct, so moving data between them
 * means copying each field.
 */
using System;

namespace ConfigurationManager.Model
{
    public class UpgradeAdvisorItem
    {
        private string _type;
        private string _dataName;
        private string _dataValue;
        private string _expectedValue;
        private string _expectedProcedure;
        private UpgradeAdvisorItemType _upgradeAdvisorItemtype;

        /// <summary>
        /// Type is free text, separate from the UpgradeAdvisorItemType category below. Every string
        /// field starts null until set.
        /// </summary>
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string DataName
        {
            get { return _dataName; }
            set { _dataName = value; }
        }

        public string DataValue
        {
            get { return _dataValue; }
            set { _dataValue = value; }
        }

        public string ExpectedValue
        {
            get { return _expectedValue; }
            set { _expectedValue = value; }
        }
        
        public string ExpectedProcedure
        {
            get { return _expectedProcedure; }
            set { _expectedProcedure = value; }
        }

        public UpgradeAdvisorItemType UpgradeAdvisorItemType
        {
            get { return _upgradeAdvisorItemtype; }
            set { _upgradeAdvisorItemtype = value; }
        }
    }
}
