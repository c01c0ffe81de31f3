/*
 * Exposes to Lua only the indexer setter of a Dictionary<string, Fish.Activity.ActivityInfo>.
 * Register declares the class under the name Dictionary_string_Fish_Activity_ActivityInfo, with
 * System.Object as its base. set_Item requires exactly three arguments (the dictionary, a string
 * key and an ActivityInfo) before it stores the value.
 */
using LuaInterface;

/// <summary>
/// Lua binding for the Dictionary of Fish.Activity.config (id to ActivityInfo): set_Item, with
/// which Main.lua fills the activities the client knows.
/// </summary>
public class System_Collections_Generic_Dictionary_string_Fish_Activity_ActivityInfoWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(System.Collections.Generic.Dictionary<string, Fish.Activity.ActivityInfo>), typeof(System.Object), "Dictionary_string_Fish_Activity_ActivityInfo");
		L.RegFunction("set_Item", new LuaInterface.LuaCSFunction(set_Item));
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_Item(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			System.Collections.Generic.Dictionary<string, Fish.Activity.ActivityInfo> obj = (System.Collections.Generic.Dictionary<string, Fish.Activity.ActivityInfo>)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Generic.Dictionary<string, Fish.Activity.ActivityInfo>));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			Fish.Activity.ActivityInfo arg1 = (Fish.Activity.ActivityInfo)LuaInterface.ToLua.CheckObject<Fish.Activity.ActivityInfo>(L, 3);
			// The indexer adds a new key or replaces an existing one, so setting the same id twice
			// keeps the last ActivityInfo.
			obj[arg0] = arg1;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
