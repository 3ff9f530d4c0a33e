// Stand-in for the studio's server SDK (namespace ServerSDK): loads the server info file (JSON:
// version, force_upd, qq_group, wx_public, dy_number, save_url, rank_url, games[{name, url}]) and
// always calls back when the load ends, loaded or not; shows its own version, game-list and
// force-update panels as plain Texts under a root object "ServerSDK".
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ServerSDK
{
    public static class Actions
    {
        public enum CommentType
        {
            undefine1,
        }
    }

    public class CallServer
    {
        private static CallServer _instance;
        public static CallServer Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new CallServer();
                return _instance;
            }
        }

        private string _version = string.Empty;
        private readonly List<string> _games = new List<string>();
        private GameObject _ui;

        public bool ForceUpd { get; private set; }
        public string QqGroup { get; private set; } = string.Empty;
        public string WxPublic { get; private set; } = string.Empty;
        public string DyNumber { get; private set; } = string.Empty;
        public string SaveUrl { get; private set; } = string.Empty;
        public string RankUrl { get; private set; } = string.Empty;

        public void AsyncLoad(MonoBehaviour mb, string url, Actions.CommentType type, UnityAction end)
        {
            mb.StartCoroutine(Load(url, end));
        }

        private IEnumerator Load(string url, UnityAction end)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.timeout = 10;
            yield return request.SendWebRequest();
            if (request.result == UnityWebRequest.Result.Success)
            {
                try
                {
                    Parse(request.downloadHandler.text);
                }
                catch (JsonException ex)
                {
                    Debug.LogError("ServerSDK info " + ex.Message);
                }
            }
            else
            {
                Debug.LogError("ServerSDK info " + request.error);
            }
            if (end != null)
                end();
        }

        private void Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                JsonElement root = doc.RootElement;
                _version = Str(root, "version");
                QqGroup = Str(root, "qq_group");
                WxPublic = Str(root, "wx_public");
                DyNumber = Str(root, "dy_number");
                SaveUrl = Str(root, "save_url");
                RankUrl = Str(root, "rank_url");
                JsonElement e;
                ForceUpd = root.TryGetProperty("force_upd", out e) && e.ValueKind == JsonValueKind.True;
                _games.Clear();
                if (root.TryGetProperty("games", out e) && e.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement game in e.EnumerateArray())
                        _games.Add(Str(game, "name") + " " + Str(game, "url"));
                }
            }
        }

        private static string Str(JsonElement obj, string key)
        {
            JsonElement e;
            return obj.TryGetProperty(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : string.Empty;
        }

        /// <summary>Builds the SDK's panels (hidden) in the current scene.</summary>
        public void InitUI()
        {
            _ui = new GameObject("ServerSDK");
            foreach (string name in new[] { "VersionPanel", "GameListPanel", "ForceUpdPanel" })
                _ui.transform.Find(name).gameObject.SetActive(false);
        }

        public void ShowVersion()
        {
            ShowPanel("VersionPanel", "最新版本: " + _version);
        }

        public void ShowGameList()
        {
            ShowPanel("GameListPanel", string.Join("\n", _games));
        }

        public void ShowForceUpd()
        {
            ShowPanel("ForceUpdPanel", "发现新版本 " + _version + ", 请更新后继续游戏");
        }

        private void ShowPanel(string name, string text)
        {
            if (_ui == null)
                InitUI();
            Transform panel = _ui.transform.Find(name);
            panel.Find("Text").GetComponent<Text>().text = text;
            panel.gameObject.SetActive(true);
        }
    }
}
