/*
 * Reads a per-platform JSON config at startup, attaches one CallAdvert component per configured
 * provider, and routes banner, insert and reward requests to those providers in a preferred order.
 * The order comes from the nested DataLoader, which may fetch a remote JSON file that supplies a
 * priority list or weights. Until that file arrives, providers are tried in dictionary order. The
 * insert and reward Can and Show methods try providers one by one and stop at the first success.
 * When none succeeds, all but CanReward call StartLoad, which asks one provider to load, using a
 * per-type timestamp table and the _cd_minute cooldown. The Show methods call the caller's
 * callback with an empty name and AdvertType.None whenever they return false.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;

public class AdsControl : MonoBehaviour, IAdsControl {
    // 只能被每隔几分钟调用一次
    public float _cd_minute = 1;
    /// <summary>
    /// Set to the most recent instance in Awake, so a second AdsControl in the scene replaces it.
    /// </summary>
    public static AdsControl Instance;

    /// <summary>
    /// JSON config text; its platform section maps each provider key to an object whose "class"
    /// value names the CallAdvert type to add.
    /// </summary>
    public TextAsset _data_config;

    protected DataLoader _data_loader;
    /// <summary>
    /// Provider key to its CallAdvert component, filled only in Awake; every key list used
    /// elsewhere is drawn from or filtered by these keys.
    /// </summary>
    protected Dictionary<string, CallAdvert> _advert_dict;
    /// <summary>
    /// Per ad type (only Insert and Reward), the time each provider was last marked in StartLoad,
    /// read by the cooldown check.
    /// </summary>
    protected Dictionary<AdvertType, Dictionary<string, DateTime>> _advert_time;

    void Awake() {
        Instance = this;

        try {
            _data_loader = new DataLoader(this);
            _advert_dict = new Dictionary<string, CallAdvert> ();
            _advert_time = new Dictionary<AdvertType, Dictionary<string, DateTime>> ();
            _advert_time[AdvertType.Insert] = new Dictionary<string, DateTime> ();
            _advert_time[AdvertType.Reward] = new Dictionary<string, DateTime> ();
            if (null == _data_config) {
                Debug.LogError ("Ads Config None");
                return;
            }

            Hashtable data = MiniJson.jsonDecode(_data_config.text) as Hashtable;
            if (null == data) {
                Debug.LogError ("Ads Config None");
                return;
            }

            // An optional "url" entry starts the remote fetch of the order data as a coroutine, so
            // the providers below are registered before the response is parsed.
            string key = "url";
            if (data.ContainsKey(key)) {
                _data_loader.Load(data[key].ToString());
            }

            // Only the section for the current platform is read; if it is missing, no providers
            // are registered.
            key = GetPlatKey();
            if (!data.ContainsKey (key)) {
                Debug.LogError ("Ads Config Key " + key);
                return;
            }

            // Seeds each provider's timestamps one cooldown in the past so it already counts as
            // ready in StartLoad's first pass; with _cd_minute = 1, (now - cdts).TotalMinutes is
            // at least 1.
            DateTime cdts = DateTime.Now.AddMinutes(-_cd_minute);
            Hashtable tmp;
            foreach (DictionaryEntry item in data[key] as Hashtable) {
                // key is reused as the field name here because the previous iteration left a
                // provider key in it.
                key = "class";
                tmp = item.Value as Hashtable;
                if (tmp.ContainsKey(key)) {
                    // Entries without "class" or whose type cannot be resolved are skipped and get
                    // no timestamps.
                    Type type = Type.GetType(tmp[key].ToString());
                    if (null == type)
                        continue;
                    key = item.Key.ToString();
                    // Each provider is a component on this same GameObject and is given its own
                    // key and config object.
                    _advert_dict[key] = gameObject.AddComponent(type) as CallAdvert;
                    _advert_dict[key].Init(this, key, tmp);
                    _advert_time[AdvertType.Insert][key] = cdts;
                    _advert_time[AdvertType.Reward][key] = cdts;
                }
            }
        } catch (Exception ex) {
            // Any exception is logged and ends setup, leaving the providers registered so far in
            // place.
            Debug.LogError("Ads Config Error " + ex.Message);
            Debug.LogError(ex.StackTrace);
        }
    }

    /// <summary>
    /// Tries providers in the weighted random order from AdsList2, then falls back to every
    /// registered provider, stopping at the first whose ShowBanner returns true; no load is started
    /// when all fail.
    /// </summary>
    public void ShowBanner(int width, int height, int pos) {
        try {
            foreach (string key in _data_loader.AdsList2) {
                if (_advert_dict.ContainsKey(key) && _advert_dict[key].ShowBanner(width, height, pos, "Banner"))
                    return;
            }
            foreach (CallAdvert item in _advert_dict.Values) {
                if (item.ShowBanner(width, height, pos, "Banner"))
                    return;
            }
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
        }
    }

    /// <summary>
    /// Every provider is told to hide, not only the one that showed the banner.
    /// </summary>
    public void HideBanner() {
        try {
            foreach (CallAdvert item in _advert_dict.Values) {
                item.HideBanner("Banner");                
            }
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
        }
    }

    /// <summary>
    /// Returns true as soon as one provider in AdsList1 order has an insert ready; otherwise asks
    /// for an insert load with no provider excluded.
    /// </summary>
    public bool CanInsert() {
        try {
            foreach (string key in _data_loader.AdsList1) {
                if (_advert_dict[key].CanInsert())
                    return true;
            }
            StartLoad(AdvertType.Insert, string.Empty);
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
        }
        return false;
    }

    /// <summary>
    /// Unlike CanInsert, finding nothing ready starts no load.
    /// </summary>
    public bool CanReward() {
        try {
            foreach (string key in _data_loader.AdsList1) {
                if (_advert_dict[key].CanReward())
                    return true;
            }
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
        }
        return false;
    }

    /// <summary>
    /// Every provider is checked for reward before any is checked for insert, and the load started
    /// on failure is a reward load.
    /// </summary>
    public bool CanAdvert() {
        try {
            List<string> key_list = _data_loader.AdsList1;
            foreach (string key in key_list) {
                if (_advert_dict[key].CanReward())
                    return true;
            }
            foreach (string key in key_list) {
                if (_advert_dict[key].CanInsert())
                    return true;
            }
            StartLoad(AdvertType.Reward, string.Empty);
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
        }
        return false;
    }

    public bool ShowInsert(AdCallback call) {
        try {
            foreach (string key in _data_loader.AdsList1) {
                // The wrapper passes the provider's reported name and type through DoCallback, so
                // a null call is tolerated.
                if (_advert_dict[key].ShowInsert((string name, AdvertType type) => {
                    DoCallback(call, name, type);
                }))
                    return true;
            }
            StartLoad(AdvertType.Insert, string.Empty);
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
        }
        // Reached both when no provider shows and when an exception was caught, so the two cases
        // look the same to the caller.
        DoCallback(call, string.Empty, AdvertType.None);
        return false;
    }

    public bool ShowReward(AdCallback call) {
        try {
            foreach (string key in _data_loader.AdsList1) {
                if (_advert_dict[key].ShowReward((string name, AdvertType type) => {
                    DoCallback(call, name, type);
                }))
                    return true;
            }
            StartLoad(AdvertType.Reward, string.Empty);
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
        }
        DoCallback(call, string.Empty, AdvertType.None);
        return false;
    }

    /// <summary>
    /// Uses the same reward-before-insert order as CanAdvert; a failure requests a reward load.
    /// </summary>
    public bool ShowAdvert(AdCallback call) {
        try {
            List<string> key_list = _data_loader.AdsList1;
            foreach (string key in key_list) {
                if (_advert_dict[key].ShowReward((string name, AdvertType type) => {
                    DoCallback(call, name, type);
                }))
                    return true;
            }
            foreach (string key in key_list) {
                if (_advert_dict[key].ShowInsert((string name, AdvertType type) => {
                    DoCallback(call, name, type);
                }))
                    return true;
            }
            StartLoad(AdvertType.Reward, string.Empty);
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
        }
        DoCallback(call, string.Empty, AdvertType.None);
        return false;
    }

    /// <summary>
    /// Asks one provider to load an ad of the given type, choosing in three passes over AdsList1:
    /// first a provider other than except_key whose timestamp is at least _cd_minute old, else the
    /// first provider other than except_key, else the first provider at all. Example: list [A, B],
    /// _cd_minute 1, except_key A, B marked 30 seconds ago; pass one finds B at only 0.5 minutes,
    /// so pass two loads B.
    /// </summary>
    public void StartLoad(AdvertType type, string except_key) {
        // Types other than Insert and Reward have no table and do nothing.
        if(!_advert_time.ContainsKey(type))
            return;
        DateTime now = DateTime.Now;
        // Only a registered provider key is marked, with the current time; the Can and Show
        // methods pass an empty string.
        if(_advert_dict.ContainsKey(except_key))
            _advert_time[type][except_key] = now;
        if (type == AdvertType.Insert) {
            List<string> list = _data_loader.AdsList1;
            foreach (string key in list) {
                if(key == except_key)
                    continue;
                // Every key in AdsList1 is a registered provider, so this lookup finds an entry
                // seeded in Awake.
                if ((now - _advert_time[type][key]).TotalMinutes >= _cd_minute) {
                    _advert_dict[key].LoadInsert();
                    return;
                }
            }
            foreach (string key in list) {
                if(key == except_key)
                    continue;
                _advert_dict[key].LoadInsert();
                return;
            }
            // Reached only when every listed key equals except_key, so that same provider is asked
            // again; an empty list loads nothing.
            foreach (string key in list) {
                _advert_dict[key].LoadInsert();
                break;
            }
        } else if (type == AdvertType.Reward) {
            List<string> list = _data_loader.AdsList1;
            foreach (string key in list) {
                if (key == except_key)
                    continue;
                if ((now - _advert_time[type][key]).TotalMinutes >= _cd_minute) {
                    _advert_dict[key].LoadReward();
                    return;
                }
            }
            foreach (string key in list) {
                if (key == except_key)
                    continue;
                _advert_dict[key].LoadReward();
                return;
            }
            foreach (string key in list) {
                _advert_dict[key].LoadReward();
                break;
            }
        }
    }

    /// <summary>
    /// Any platform other than the iOS player, including the editor, reads the "adr" sections.
    /// </summary>
    string GetPlatKey() {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return "ios";
        return "adr";
    }

    void DoCallback(AdCallback call, string name, AdvertType type) {
        if (null != call){
            call(name, type);
        }
    }

    /// <summary>
    /// Holds the provider order from remote data; both collections start empty, so until ParseData
    /// fills them the getters fall back as described below.
    /// </summary>
    protected class DataLoader {
        private AdsControl _control;
        private List<string> _ads_list;
        private Dictionary<string, int> _ads_dict;

        /// <summary>
        /// While no remote list has been parsed, returns a fresh copy of the provider keys in
        /// dictionary order, so it is empty only when no provider is registered.
        /// </summary>
        public List<string> AdsList1 {
            get {
                if (_ads_list.Count == 0)
                    return new List<string>(_control._advert_dict.Keys);
                return _ads_list;
            }
        }

        /// <summary>
        /// Builds a new weighted random order from _ads_dict without repeats: each round draws rand
        /// in [0, total), walks the entries subtracting weights until one exceeds rand, then
        /// removes that entry and its weight. Example: A = 3, B = 1 gives total 4; rand 0 to 2 puts
        /// A first, rand 3 puts B first.
        /// </summary>
        public List<string> AdsList2 {
            get {
                int total = 0;
                List<string> list = new List<string>();
                Dictionary<string, int> dict = new Dictionary<string, int>();
                foreach (KeyValuePair<string, int> item in _ads_dict) {
                    total += item.Value;
                    dict[item.Key] = item.Value;
                }
                int rand;
                // An entry with weight 0 can never be drawn, so it is left out once the remaining
                // total reaches 0.
                while (total > 0 && dict.Count > 0) {
                    string key = null;
                    rand = UnityEngine.Random.Range(0, total);
                    foreach (KeyValuePair<string, int> item in dict) {
                        if (rand < item.Value) {
                            key = item.Key;
                            total -= item.Value;
                            break;
                        } else {
                            rand -= item.Value;
                        }
                    }
					if (key != null) {
						list.Add (key);
						dict.Remove(key);
					}
                }
                // With no weights parsed this returns _ads_list, which is empty before remote data
                // arrives; ShowBanner then relies on its own fallback loop.
                if (list.Count == 0)
                    return _ads_list;
                return list;
            }
        }

        public DataLoader(AdsControl control) {
            _control = control;
            _ads_list = new List<string>();
            _ads_dict = new Dictionary<string, int>();
        }

        /// <summary>
        /// DataLoader is not a MonoBehaviour, so the fetch coroutine runs on the owning AdsControl.
        /// </summary>
        public void Load(string url) {
            _control.StartCoroutine(AsyncGet(url));
        }

        private IEnumerator AsyncGet(string url) {
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.timeout = 30;
            yield return request.SendWebRequest();
            // Data is parsed only on a successful request with status 200; any other outcome is
            // logged and leaves the order unchanged.
            if (request.result == UnityWebRequest.Result.Success) {
                if (200 == request.responseCode) {
                    ParseData(request.downloadHandler.text);
                } else {
                    Debug.Log("Ads Data Load " + request.responseCode);
                }
            } else {
                Debug.Log("Ads Data Load " + request.error);
            }
            request.Dispose();
        }

        /// <summary>
        /// Reads the platform section of the remote JSON into _ads_list and _ads_dict, keeping only
        /// names registered in _advert_dict; returns false when the section is missing or parsing
        /// throws.
        /// </summary>
        private bool ParseData(string data) {
            try {
                string plat_key = _control.GetPlatKey();
                Hashtable dict = MiniJson.jsonDecode(data) as Hashtable;
                if (null == dict || !dict.ContainsKey(plat_key))
                    return false;
                dict = dict[plat_key] as Hashtable;
                if (null == dict)
                    return false;
                // adslist gives an explicit order, and registered providers it omits are appended
                // afterwards in dictionary order.
                if (dict.ContainsKey("adslist")) {
                    string name;
                    HashSet<string> hs = new HashSet<string>();
                    foreach (object item in dict["adslist"] as ArrayList) {
                        name = item.ToString();
                        if (_control._advert_dict.ContainsKey(name)) {
                            hs.Add(name);
                            _ads_list.Add(name);
                        }
                    }
                    foreach (string key in _control._advert_dict.Keys) {
                        if (hs.Contains(key))
                            continue;
                        _ads_list.Add(key);
                    }
                }
                if (dict.ContainsKey("adsdict")) {
                    string name;
                    HashSet<string> hs = new HashSet<string>();
                    foreach (DictionaryEntry item in dict["adsdict"] as Hashtable) {
                        name = item.Key.ToString();
                        if (_control._advert_dict.ContainsKey(name)) {
                            hs.Add(name);
                            if (!dict.ContainsKey("adslist"))
                                _ads_list.Add(name);
                            // Weights are parsed from their string form, so a value that is not an
                            // integer throws and is caught below.
                            _ads_dict[name] = int.Parse(item.Value.ToString());
                        }
                    }
                    // A list section has already given the order; the weights then only feed
                    // AdsList2.
                    if (dict.ContainsKey("adslist"))
                        return true;
                    // Sorts by descending weight: the comparer returns 1 when key1's weight is not
                    // greater, placing key1 after key2. Example: A = 1, B = 5 gives [B, A].
                    _ads_list.Sort((string key1, string key2) => {
                        return _ads_dict[key1] <= _ads_dict[key2] ? 1 : -1;
                    });
                    // Providers without a weight follow the sorted ones.
                    foreach (string key in _control._advert_dict.Keys) {
                        if (hs.Contains(key))
                            continue;
                        _ads_list.Add(key);
                    }
                }
                return true;
            } catch (Exception ex) {
                Debug.LogError(ex.Message);
            }
            return false;
        }
    }
}
