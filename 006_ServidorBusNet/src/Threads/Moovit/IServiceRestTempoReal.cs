/*
 * WCF REST contract hosted by Program for the Moovit integration: a GET at GetTempoReal returns
 * one Moovit object written as JSON.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ServidorBusNet.Threads.Moovit
{
    [ServiceContract]
    public interface IServiceRestTempoReal
    {
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "GetTempoReal")]
        Moovit GetTempoReal();
    }
}
