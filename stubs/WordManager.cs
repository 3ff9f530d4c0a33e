// Stand-in for the banned-word client (global WordManager): downloads the word list (a JSON array
// of strings) and finds a listed word inside a text. The key argument, which the real client uses
// to read its protected list, is not used: the server stand-in serves the list in plain form.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Networking;

public class WordManager
{
    private static WordManager _instance;
    public static WordManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new WordManager();
            return _instance;
        }
    }

    private readonly List<string> _words = new List<string>();

    /// <summary>Starts loading the list; timeout is in seconds.</summary>
    public void AsyncLoad(MonoBehaviour mb, string url, int timeout, string key)
    {
        mb.StartCoroutine(Load(url, timeout));
    }

    private IEnumerator Load(string url, int timeout)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        request.timeout = timeout;
        yield return request.SendWebRequest();
        if (request.result != UnityWebRequest.Result.Success)
        {
            Debug.LogError("WordManager " + request.error);
            yield break;
        }
        try
        {
            string[] words = JsonSerializer.Deserialize<string[]>(request.downloadHandler.text);
            _words.Clear();
            foreach (string word in words)
            {
                if (!string.IsNullOrEmpty(word))
                    _words.Add(word);
            }
        }
        catch (JsonException ex)
        {
            Debug.LogError("WordManager " + ex.Message);
        }
    }

    /// <summary>True when text holds a listed word; keyWord is that word.</summary>
    public bool CheckWord(string text, out string keyWord)
    {
        foreach (string word in _words)
        {
            if (text != null && text.Contains(word))
            {
                keyWord = word;
                return true;
            }
        }
        keyWord = string.Empty;
        return false;
    }
}
