/*
 * Runs the HTTP GET requests to the sign-in service (the CGI): puts the service's base URL, a setting
 * shipped in Resources/Settings/CGIBaseURL, before the relative url, fetches it in a coroutine and hands
 * the callback the JSON reply parsed into the result class, or the error.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CGI
{
    public class CGIManager : MonoBehaviour
    {
        public delegate void OnHttpResult<T>(bool bResult, string strError, T result);

        static CGIManager _instance;
        string baseURL;

        public static CGIManager Instance
        {
            get { return _instance; }
        }

        void Awake()
        {
            _instance = this;
            baseURL = ((TextAsset)Resources.Load("Settings/CGIBaseURL", typeof(TextAsset))).text.Trim();
        }

        public void RunHttpGet<T>(string relativeURL, OnHttpResult<T> callback)
        {
            StartCoroutine(HttpGet(baseURL + relativeURL, callback));
        }

        IEnumerator HttpGet<T>(string url, OnHttpResult<T> callback)
        {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                callback(false, www.error, default(T));
                yield break;
            }
            T result;
            try
            {
                result = JsonUtility.FromJson<T>(www.text);
            }
            catch (Exception e)
            {
                callback(false, e.Message, default(T));
                yield break;
            }
            callback(true, string.Empty, result);
        }
    }
}
