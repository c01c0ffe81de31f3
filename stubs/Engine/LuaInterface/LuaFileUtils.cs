// Stands in for tolua's LuaInterface.LuaFileUtils: where Lua files are read. With beZip, from the
// asset bundles it was given, tolua's way: "dir/sub/name.lua" is the text asset "name.lua" of the
// bundle "lua_dir_sub"; a file at the root, whose bundle "lua" was not given, is looked up in each
// bundle given. Without beZip, from the file system.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace LuaInterface
{
    public class LuaFileUtils
    {
        protected static LuaFileUtils instance = null;

        /// <summary>false: files are read from the file system; true: from the bundles given.</summary>
        public bool beZip = false;
        protected Dictionary<string, AssetBundle> zipMap = new Dictionary<string, AssetBundle>();

        public static LuaFileUtils Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LuaFileUtils();
                }
                return instance;
            }
            protected set
            {
                instance = value;
            }
        }

        public void AddSearchBundle(string name, AssetBundle bundle)
        {
            zipMap[name] = bundle;
        }

        /// <summary>The bytes of that Lua file ("app/foo" or "app/foo.lua"), or null if there is none.</summary>
        public virtual byte[] ReadFile(string fileName)
        {
            if (!fileName.EndsWith(".lua"))
            {
                fileName += ".lua";
            }
            if (!beZip)
            {
                return File.Exists(fileName) ? File.ReadAllBytes(fileName) : null;
            }
            return ReadZipFile(fileName);
        }

        private byte[] ReadZipFile(string fileName)
        {
            string zipName = "lua";
            int pos = fileName.LastIndexOf('/');
            if (pos > 0)
            {
                zipName = "lua_" + fileName.Substring(0, pos).ToLower().Replace('/', '_');
                fileName = fileName.Substring(pos + 1);
            }
            AssetBundle zipFile;
            if (zipMap.TryGetValue(zipName, out zipFile))
            {
                return ReadAsset(zipFile, fileName);
            }
            if (pos < 0)
            {
                foreach (AssetBundle bundle in zipMap.Values)
                {
                    byte[] buffer = ReadAsset(bundle, fileName);
                    if (buffer != null)
                    {
                        return buffer;
                    }
                }
            }
            return null;
        }

        /// <summary>The file's text asset, named "name.lua.bytes" in Unity's bundles or "name.lua".</summary>
        private static byte[] ReadAsset(AssetBundle bundle, string fileName)
        {
            TextAsset luaCode = bundle != null ? bundle.LoadAsset<TextAsset>(fileName + ".bytes") : null;
            return luaCode != null ? luaCode.bytes : null;
        }
    }
}
