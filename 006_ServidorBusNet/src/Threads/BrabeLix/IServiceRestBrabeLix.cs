/*
 * WCF REST contract for the BrabeLix integration, which Program hosts with webHttp: a GET at
 * BrabeLixTempoReal returns the raw response Stream.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace ServidorBusNet.Threads.BrabeLix
{
    [ServiceContract]
    public interface IServiceRestBrabeLix
    {
        [OperationContract]
        [WebInvoke(Method = "GET", ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare, UriTemplate = "BrabeLixTempoReal")]
        Stream BrabeLixTempoReal();
    }
}
