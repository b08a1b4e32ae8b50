using Framework.Interfaces.Faults;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Framework.Interfaces.ProviderEngine
{
    /// <summary>
    /// Provide a contract interface for clients to request computation services. 
    /// Client's must retrieve the computation result by using the response claim
    /// check.
    /// </summary>
    [ServiceContract( Name = "Request", Namespace = NamespaceInfo.NamespaceV1 )]
    public interface IRequest
    {
        /// <summary>
        /// Action "*" sends every incoming message whose action matches no other operation here, so
        /// the raw Message can carry any payload; the returned claim check redeems its result.
        /// </summary>
        [OperationContract( Action = "*")]
        [FaultContract( typeof(SystemFault) )]
        [FaultContract( typeof(BusinessFault) )]
        ClaimCheck SubmitRequest( Message request );

        [OperationContract]
        [FaultContract( typeof(SystemFault) )]
        [FaultContract( typeof(BusinessFault) )]
        void CancelRequest( ClaimCheck claimCheck );

        [OperationContract]
        [FaultContract( typeof(SystemFault) )]
        [FaultContract( typeof(BusinessFault) )]
        TicketStatusReport GetRequestStatus( ClaimCheck claimCheck );

        /// <summary>
        /// ReplyAction "*" sends the returned Message with whatever action it already carries.
        /// </summary>
        [OperationContract( ReplyAction = "*" )]
        [FaultContract( typeof(SystemFault) )]
        [FaultContract( typeof(BusinessFault) )]
        Message GetResults( ClaimCheck claimCheck );
    } // interface IRequest
} // namespace Framework.Interfaces.ProviderEngine
