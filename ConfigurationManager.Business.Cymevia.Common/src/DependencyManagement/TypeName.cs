/*
 * Splits a "Type,Assembly" string at its last comma: "A.B.C, Asm" gives Name "A.B.C" and
 * AssemblyName "Asm". With no comma, or one at index 0, Name is the whole text and AssemblyName
 * stays null.
 */
using System;
using System.Reflection;

namespace ConfigurationManager.Business.Cymevia.Common.DependencyManagement
{
    public class TypeName
    {
        #region Constructors
        public TypeName(String name)
        {
            var assemblyNameIndex = name.LastIndexOf(',');
            if (assemblyNameIndex > 0)
            {
                Name = name.Substring(0, assemblyNameIndex).Trim();
                // In a name with Version or Culture parts, everything before the last comma ends
                // up in Name.
                AssemblyName = new AssemblyName(name.Substring(assemblyNameIndex + 1).Trim());
            }
            else
            {
                Name = name;
            }
        }
        #endregion Constructors

        #region Properties
        public string Name { get; private set; }
        public AssemblyName AssemblyName { get; private set; }
        #endregion Properties
    }
}
