/*
 * Runs HTTP requests as coroutines on a persistent, lazily found or created MonoBehaviour.
 * MakeRequest wraps the URL, fields and callback in a PostRequestData and starts PostRequest by
 * name. PostRequest sends a GET when there are no fields and a POST form otherwise. It polls each
 * frame until the request completes, then passes the callback the response text, or null on error.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
public class IvyHttpHelper : MonoBehaviour
{
    /// <summary>
    /// Bundles the arguments because StartCoroutine started by name accepts a single parameter.
    /// </summary>
    private class PostRequestData
    {
        public string url;
        public Dictionary<string, string> post;
        public Action<string> callback;
        public PostRequestData(string url, Dictionary<string, string> post, Action<string> callback)
        {
            this.url = url;
            this.post = post;
            this.callback = callback;
        }
    }


    static IvyHttpHelper _instance;
    public static IvyHttpHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                // Reuses a helper already present in the scene; a new HttpHelper GameObject is
                // created only when none is found.
                _instance = FindObjectOfType<IvyHttpHelper>() ?? new GameObject("HttpHelper").AddComponent<IvyHttpHelper>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        // Keeps the helper alive across scene loads so in-flight request coroutines keep running.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Starting by name lets StopCoroutine("PostRequest") cancel requests. If starting throws, null
    /// is returned and the callback is never called.
    /// </summary>
    public Coroutine MakeRequest(string url, Action<string> callback, Dictionary<string, string> param)
    {
        Coroutine request;
        try
        {
            request = StartCoroutine("PostRequest", new PostRequestData(url, param, callback));
        }
        catch
        {
            request = null;
        }
        return request;
    }

    /// <summary>
    /// A null or empty field dictionary leaves form null, which produces a GET.
    /// </summary>
    IEnumerator PostRequest(PostRequestData data)
    {
        WWWForm form = null;

        // create a post method
        if (data != null && data.post != null && data.post.Count > 0)
        {
            form = new WWWForm();

            foreach (KeyValuePair<string, string> postArg in data.post)
            {
                form.AddField(postArg.Key, postArg.Value);
            }
        }

        WWW www = null;

        if (form == null)//no data
        {
            www = new WWW(data.url);
        }
        else
        {
            www = new WWW(data.url, form);
        }

        while (!www.isDone)
        {
            yield return null;
        }
        if (data.callback != null)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                data.callback(www.text);
            }
            else
            {
                // Any error becomes null, so callers cannot tell kinds of failure apart.
                data.callback(null);
            }
        }
        // Released only after the callback has read the text.
        www.Dispose();
    }

    /// <summary>
    /// Builds a query string from the fields, e.g. url with {a:1, b:2} becomes url?a=1&amp;b=2.
    /// </summary>
    IEnumerator GetRequest(string url, Dictionary<string, string> get, Action<string> callback)
    {
        StringBuilder parameters = new StringBuilder(url);

        // create a get method
        if (get != null && get.Count > 0)
        {
            parameters.Append("?");
            foreach (KeyValuePair<string, string> data in get)
            {
                parameters.Append(data.Key).Append('=').Append(data.Value).Append('&');
            }
            // Drops the trailing '&' that the loop leaves behind.
            parameters.Remove(parameters.Length - 1, 1);
        }
        WWW www = new WWW(parameters.ToString());

        // wait for the response
        while (!www.isDone)
        {
            yield return null;
        }

        // send the response
        if (callback != null)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                callback(www.text);
            }
            else
            {
                callback(null);
            }
        }

    }
    /// <summary>
    /// Maps a WWW to a 0..1 value: 1 when done without error, 0.9 when done with an error, the live
    /// progress while loading, and 0 for null.
    /// </summary>
    public float GetProgress(WWW www)
    {
        float progress = 0f;
        if (www != null && www.isDone && string.IsNullOrEmpty(www.error))
        {
            progress = 1f;
        }
        else if (www != null && www.isDone)
        {
            progress = 0.9f;
        }
        else if (www != null)
        {
            progress = www.progress;
        }
        else
        {
            progress = 0f;
        }
        return progress;
    }
}
