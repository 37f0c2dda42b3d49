namespace Dradatix.Core.Services.Requester
{
    /// <summary>
    /// The DRADATIX services implemented in the Reference Implementation
    /// </summary>
    public enum ServiceType
    {
        /// <summary>
        /// Each value names one of the four services: List, Lodge, PreFill and PreLodge.
        /// </summary>
        List,

        Lodge,

        Prefill,

        Prelodge
    }

    /// <summary>
    /// SendRequest sends one request to the service and returns its reply.
    /// </summary>
    public interface IServiceQuery
    {
        /// <returns></returns>
        IResponse SendRequest (IRequest request);
    }
}
