using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Helpers used by nearly every script: window switching, sounds, hashes and the server requests.
/// </summary>
public static class GlobalFunctions
{
    /// <summary>
    /// Salts of the licence key check.
    /// </summary>
    public static string Secret1 = "LanguageTrainerSecretOne";
    public static string Secret2 = "LanguageTrainerSecretTwo";

    private static GameObject _actualScreenObject;

    public static void SetActualScreenObject(GameObject go)
    {
        _actualScreenObject = go;
    }

    /// <summary>
    /// Only one window is shown at a time: from (or the current screen when from is null) is hidden
    /// and to becomes the current screen. direction only chose the side of the slide animation.
    /// </summary>
    public static void TweenWindow(GameObject from, GameObject to, int direction = 0)
    {
        var hide = from != null ? from : _actualScreenObject;
        if (hide != null && hide != to)
        {
            hide.SetActive(false);
        }
        if (to != null)
        {
            to.SetActive(true);
            _actualScreenObject = to;
        }
    }

    public static void DisableTag(string tag)
    {
        foreach (var go in GameObject.FindGameObjectsWithTag(tag))
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// First object with this name from fromGameObject (itself included) down, or null.
    /// </summary>
    public static GameObject getChildGameObject(GameObject fromGameObject, string withName, bool includeInactive = false)
    {
        foreach (var t in fromGameObject.transform.GetComponentsInChildren<Transform>(includeInactive))
        {
            if (t.gameObject.name == withName)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    public static void DestroyChildObjects(GameObject go)
    {
        foreach (Transform child in go.transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    public static void PlaySound(AudioSource audioSource, string name)
    {
        var clip = Resources.Load(name) as AudioClip;
        if (clip != null && audioSource != null)
        {
            audioSource.clip = clip;
            audioSource.Play();
        }
    }

    public static void PlayClickSound(AudioSource audioSource)
    {
        // Sounds are on unless they were switched off in the setup.
        if (PlayerPrefs.GetInt(PrefNames.PlaySounds, 1) == 1)
        {
            PlaySound(audioSource, "click");
        }
    }

    /// <summary>
    /// Width of a word from the measured characters; one the list lacks (an umlaut) counts with the
    /// average width.
    /// </summary>
    public static int GetSizeOfWord(string word, List<CharSizeClass> charSizes)
    {
        float average = charSizes.Any() ? charSizes.Average(x => x.size.x) : 0;
        float size = 0;
        foreach (var c in word)
        {
            var charSize = charSizes.Find(x => x.c == c);
            size += charSize != null ? charSize.size.x : average;
        }
        return (int)Math.Round(size);
    }

    public static string GetTextWithoutBOM(this TextAsset textAsset)
    {
        return textAsset.text.TrimStart('\uFEFF');
    }

    /// <summary>
    /// Like Substring, but cuts to what is there instead of throwing.
    /// </summary>
    public static string SubstringX(this string s, int startIndex, int length)
    {
        if (string.IsNullOrEmpty(s) || startIndex >= s.Length)
        {
            return "";
        }
        return s.Substring(startIndex, Math.Min(length, s.Length - startIndex));
    }

    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    /// <summary>
    /// Hex digits without separators.
    /// </summary>
    public static string GetSHA1(string input)
    {
        using (var sha1 = SHA1.Create())
        {
            return BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
        }
    }

    /// <summary>
    /// Upper-case hex pairs joined by '-', e.g. "AA-BB-CC-…".
    /// </summary>
    public static string GetMd5Hash(string input)
    {
        using (var md5 = MD5.Create())
        {
            return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input)));
        }
    }

    public static bool IsValidEmailAddress(string s)
    {
        return Regex.IsMatch(s, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    public static string Clipboard
    {
        get { return GUIUtility.systemCopyBuffer ?? ""; }
    }

    public static string GetVersion(bool shortVersion)
    {
        return Application.version;
    }

    /// <summary>
    /// Request to the server's base address plus action (and urlParameter): a POST of postData when
    /// there is one, else a GET. The address comes from TRAINER_SERVER_URL.
    /// </summary>
    public static WWW PrepareWWW(string action, string postData = null, string urlParameter = null)
    {
        var serverUrl = Environment.GetEnvironmentVariable("TRAINER_SERVER_URL");
        if (string.IsNullOrEmpty(serverUrl))
        {
            serverUrl = "http://localhost:5080/";
        }
        if (!serverUrl.EndsWith("/"))
        {
            serverUrl += "/";
        }
        var url = serverUrl + action + urlParameter;
        if (string.IsNullOrEmpty(postData))
        {
            return new WWW(url);
        }
        return new WWW(url, Encoding.UTF8.GetBytes(postData));
    }
}
