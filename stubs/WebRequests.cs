// Stand-in for the WebRequests helper and the engine's web request (UnityWebRequest): not them. The
// request runs as a coroutine on a hidden behaviour; this machine reaches no network, so every
// request ends with an error and nothing leaves the machine.
using System;
using System.Collections;
using UnityEngine;

public static class WebRequests
{
    public static void GetTexture(string url, Action<string> onError, Action<Texture2D> onSuccess)
    {
        var runner = new GameObject("WebRequests").AddComponent<WebRequestRunner>();
        runner.StartCoroutine(runner.Fetch(url, onError, onSuccess));
    }

    private class WebRequestRunner : MonoBehaviour
    {
        internal IEnumerator Fetch(string url, Action<string> onError, Action<Texture2D> onSuccess)
        {
            yield return null;
            onError?.Invoke("Cannot connect to destination host: " + url);
            Destroy(gameObject);
        }
    }
}
