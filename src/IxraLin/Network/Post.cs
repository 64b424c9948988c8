/*
 * A NetworkOperation that sends an HTTP POST through UniRx's ObservableWWW when Process runs. The
 * body is encoded as UTF-8. The response text goes to the base class's RaiseOnNext and any error
 * to RaiseOnFail. The single-argument constructor posts the body "0" with an empty header set.
 */
using System.Collections.Generic;
using System.Text;
using GameAssets.Scripts.Network;
using UniRx;

namespace IxraLin.Network
{
    internal class Post : NetworkOperation<string>
    {
        private string url;
        private string postData;
        private Dictionary<string, string> headers;

        public Post(string url, string postData, Dictionary<string, string> headers)
        {
            this.url = url;
            this.postData = postData;
            this.headers = headers;
        }

        public Post(string url)
        {
            this.url = url;
            postData = "0";
            headers = new Dictionary<string, string>();
        }

        public override void Process()
        {
            ObservableWWW.Post(url, Encoding.UTF8.GetBytes(postData), headers)
                .Subscribe(RaiseOnNext, RaiseOnFail);
        }

        public override string ToString()
        {
            // Formats the runtime type and the target URL as one string.
            return $"HttpRequest: {GetType()} - {nameof(url)}: {url}";
        }
    }
}
