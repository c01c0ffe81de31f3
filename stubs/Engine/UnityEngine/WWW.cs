// Stand-in for Unity's old WWW download: a coroutine yields it until the body has arrived; its
// texture takes the image's size (nothing is decoded).
using System;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest request;
        private readonly UnityWebRequestAsyncOperation operation;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            operation = request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !operation.isDone; }
        }

        public string error
        {
            get { return request.error; }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                if (request.downloadHandler.data != null)
                {
                    tex.LoadImage(request.downloadHandler.data);
                }
                return tex;
            }
        }

        public void Dispose()
        {
            request.Dispose();
        }
    }
}
