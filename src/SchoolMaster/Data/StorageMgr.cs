using System.Collections;
using System.Collections.Generic;

using SchoolMaster.Base;

using UnityEngine;

namespace SchoolMaster.Data
{
    /// <summary>
    /// Prefixes every key with the slot index so several save slots share one PlayerPrefs store,
    /// and tracks the prefixed keys written in the slot so a new slot can wipe them.
    /// </summary>
    public class StorageMgr
    {
        /// <summary>
        /// 子空间索引
        /// </summary>
        private int index;
        /// <summary>
        /// 存储子空间标识头部数据
        /// </summary>
        private string head;
        /// <summary>
        /// 存储子空间内部存储健的集合
        /// </summary>
        private HashSet<string> keys;

        /// <summary>
        /// 子空间索引属性
        /// </summary>
        public int Index { get { return index; } }

        /// <summary>
        /// 存储集合
        /// </summary>
        public StorageMgr()
        {
            index = 0;
            head = string.Empty;
            keys = new HashSet<string>();
        }

        /// <summary>
        /// 初始化子空间
        /// </summary>
        /// <param name="index">子空间索引</param>
        /// <param name="create">创建标志</param>
        public void Init(int index, bool create)
        {
            // Dropping keys from the previous slot keeps SaveKeys from writing another slot's keys
            // into this one.
            keys.Clear();
            this.index = index;
            // Slot 2 gives keys such as "2_keys"; this must be set before DelDatas or LoadKeys,
            // which read through the prefix.
            head = index.ToString() + "_";
            //新创建则清空数据
            if (create)
                DelDatas();
            //存在则加载数据
            else
                LoadKeys();
        }

        /// <summary>
        /// 删除存储数据
        /// </summary>
        /// <param name="key">键值</param>
        public void Delete(string key)
        {
            // The key also leaves the tracked set and the stored key list, so Contain no longer
            // finds it.
            keys.Remove(head + key);
            SaveKeys();
            PlayerPrefs.DeleteKey(head + key);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 是否存在数据key
        /// </summary>
        public bool Contain(string key)
        {
            foreach (string s in keys)
            {
                // Prefix match against full prefixed keys: a manager or college stores nothing
                // under its own key and is found through its children's keys (its key + id or
                // "_part"), so a key is present when a stored key starts with it.
                if (s.StartsWith(head + key))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 加载整型数据
        /// </summary>
        /// <param name="key">键值</param>
        public int LoadInt(string key)
        {
            return PlayerPrefs.GetInt(head + key, 0);
        }
        /// <summary>
        /// 加载长长整型数据
        /// </summary>
        /// <param name="key">键值</param>
        public long LoadLong(string key)
        {
            long v;
            // Longs are kept as strings; a missing or unparsable value reads as 0.
            if (!long.TryParse(LoadString(key), out v))
                return 0;
            return v;
        }
        /// <summary>
        /// 加载数据浮点
        /// </summary>
        /// <param name="key">键值</param>
        public float LoadFloat(string key)
        {
            return PlayerPrefs.GetFloat(head + key, 0.0f);
        }
        /// <summary>
        /// 加载字符串
        /// </summary>
        /// <param name="key">键值</param>
        public string LoadString(string key)
        {
            return PlayerPrefs.GetString(head + key, string.Empty);
        }
        /// <summary>
        /// 加载由JSON生成的表
        /// </summary>
        /// <param name="key">键值</param>
        public Hashtable LoadTable(string key)
        {
            var json = LoadString(key);
            try
            {
                // An empty or malformed string gives null instead of throwing; callers must handle
                // null.
                return MiniJson.jsonDecode(json) as Hashtable;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 加载由JSON生成的数组
        /// </summary>
        /// <param name="key">键值</param>
        public ArrayList LoadArray(string key)
        {
            var json = LoadString(key);
            try
            {
                return MiniJson.jsonDecode(json) as ArrayList;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 保存整型数据
        /// </summary>
        /// <param name="key">键值</param>
        public void SaveInt(string key, int value, bool create = false)
        {
            // The tracked key is the full prefixed name, which is what DelDatas deletes directly.
            key = head + key;
            PlayerPrefs.SetInt(key, value);
            SaveKey(key, create);
        }
        /// <summary>
        /// 保存长长整型数据
        /// </summary>
        /// <param name="key">键值</param>
        public void SaveLong(string key, long value, bool create = false)
        {
            SaveString(key, value.ToString(), create);
        }
        /// <summary>
        /// 保存数据浮点
        /// </summary>
        /// <param name="key">键值</param>
        public void SaveFloat(string key, float value, bool create = false)
        {
            key = head + key;
            PlayerPrefs.SetFloat(key, value);
            SaveKey(key, create);
        }
        /// <summary>
        /// 保存字符串
        /// </summary>
        /// <param name="key">键值</param>
        public void SaveString(string key, string value, bool create = false)
        {
            key = head + key;
            PlayerPrefs.SetString(key, value);
            SaveKey(key, create);
        }
        /// <summary>
        /// 保存由JSON生成的表
        /// </summary>
        /// <param name="key">键值</param>
        public void SaveTable(string key, Hashtable value, bool create = false)
        {
            // A null table is not stored and the previous value stays in place.
            if (value == null)
                return;

            SaveString(key, MiniJson.jsonEncode(value), create);
        }
        /// <summary>
        /// 保存由JSON生成的数组
        /// </summary>
        /// <param name="key">键值</param>
        public void SaveArray(string key, ArrayList value, bool create = false)
        {
            if (value == null)
                return;

            SaveString(key, MiniJson.jsonEncode(value), create);
        }

        /// <summary>
        /// 保存当前存储集合的信息
        /// </summary>
        public void SaveKeys()
        {
            // The key list goes out through SetString only; it is not flushed to disk until
            // ForceSave or another PlayerPrefs.Save.
            PlayerPrefs.SetString(head + "keys", MiniJson.jsonEncode(DataCodeTool.Encode(keys)));
        }
        /// <summary>
        /// 强制保存
        /// </summary>
        public void ForceSave()
        {
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 保存当前健信息
        /// </summary>
        /// <param name="key">键值</param>
        private void SaveKey(string key, bool create = false)
        {
            // Known keys skip the rewrite, so the key list is written only when a new key first
            // appears.
            if (keys.Contains(key))
                return;
            keys.Add(key);
            //新创建的则稍后保存
            if (!create)
                SaveKeys();
        }
        /// <summary>
        /// 载入健集合
        /// </summary>
        private void LoadKeys()
        {
            var key = "keys";
            var keys = LoadArray(key);
            if (keys == null)
                return;
            // Merges into the set cleared in Init, so the set matches the stored list.
            DataCodeTool.Decode(keys, this.keys);
        }
        /// <summary>
        /// 删除所有数据
        /// </summary>
        private void DelDatas()
        {
            var key = "keys";
            // Reads the stored list, not the in-memory set, which Init has just cleared.
            var keys = LoadArray(key);
            if (keys == null)
                return;
            //删除数据
            foreach (object ks in keys)
                PlayerPrefs.DeleteKey(ks.ToString());
            //删除索引
            Delete(key);
        }
    }
}
