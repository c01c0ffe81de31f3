/*
 * Binds Fish.Activity.ActivityInfo, the type returned by Activity.GetInfo, to Lua. It provides a
 * zero-argument constructor under New and read/write access to six fields. The constructor checks
 * the stack size itself instead of using CheckArgsCount, so it can report a constructor-specific
 * error. Every accessor follows one pattern: resolve the receiver from slot 1 with ToObject and
 * cast it, then either push the field and return 1, or read slot 2, assign it and return 0. The
 * data field crosses as a Newtonsoft.Json JObject object, not a Lua table.
 */
using LuaInterface;

public class Fish_Activity_ActivityInfoWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(Fish.Activity.ActivityInfo), typeof(System.Object));
		// New is a plain function, so Lua must call ActivityInfo.New() with a dot.
		// ActivityInfo:New() passes the class table as an argument, which makes the count 1 and
		// reaches the throw below.
		L.RegFunction("New", new LuaInterface.LuaCSFunction(_CreateFish_Activity_ActivityInfo));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		L.RegVar("id", new LuaInterface.LuaCSFunction(get_id), new LuaInterface.LuaCSFunction(set_id));
		L.RegVar("isNew", new LuaInterface.LuaCSFunction(get_isNew), new LuaInterface.LuaCSFunction(set_isNew));
		L.RegVar("name", new LuaInterface.LuaCSFunction(get_name), new LuaInterface.LuaCSFunction(set_name));
		L.RegVar("bundle", new LuaInterface.LuaCSFunction(get_bundle), new LuaInterface.LuaCSFunction(set_bundle));
		L.RegVar("prefab", new LuaInterface.LuaCSFunction(get_prefab), new LuaInterface.LuaCSFunction(set_prefab));
		L.RegVar("data", new LuaInterface.LuaCSFunction(get_data), new LuaInterface.LuaCSFunction(set_data));
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateFish_Activity_ActivityInfo(System.IntPtr L)
	{
		try
		{
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// Only a count of 0 constructs. For example, New() pushes a fresh ActivityInfo and
			// returns 1, while New(x) gives a count of 1 and fails.
			if (count == 0)
			{
				Fish.Activity.ActivityInfo obj = new Fish.Activity.ActivityInfo();
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				// luaL_throw raises the Lua error with this message, and its return value is what
				// the callback returns on this path.
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Fish.Activity.ActivityInfo.New");
			}
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_id(System.IntPtr L)
	{
		// o is declared outside the try so that the catch can hand toluaL_exception the receiver,
		// which is null when slot 1 is nil, along with the nil-index message.
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			// ToObject performs no type check, so a receiver of the wrong type fails at this cast
			// and is reported through the catch.
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			string ret = obj.id;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index id on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_isNew(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			bool ret = obj.isNew;
			// The field is pushed as a Lua boolean, so Lua sees true or false rather than a
			// number.
			LuaInterface.LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index isNew on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_name(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			string ret = obj.name;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index name on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_bundle(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			string ret = obj.bundle;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index bundle on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_prefab(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			string ret = obj.prefab;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index prefab on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_data(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			Newtonsoft.Json.Linq.JObject ret = obj.data;
			// PushObject hands Lua the JObject as a C# object, not a converted table.
			LuaInterface.ToLua.PushObject(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index data on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_id(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			// CheckString reads the new value from slot 2 and raises a Lua error if it cannot be
			// taken as a string.
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.id = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index id on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_isNew(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			// A Lua boolean is required, so a value such as the number 1 is rejected rather than
			// treated as true.
			bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			obj.isNew = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index isNew on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_name(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.name = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index name on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_bundle(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.bundle = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index bundle on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_prefab(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.prefab = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index prefab on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_data(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity.ActivityInfo obj = (Fish.Activity.ActivityInfo)o;
			// The generic CheckObject requires a JObject at slot 2 and raises a Lua error for any
			// other type.
			Newtonsoft.Json.Linq.JObject arg0 = (Newtonsoft.Json.Linq.JObject)LuaInterface.ToLua.CheckObject<Newtonsoft.Json.Linq.JObject>(L, 2);
			// This replaces the reference, so a JObject that Lua still holds from an earlier
			// get_data is no longer the one this ActivityInfo uses.
			obj.data = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index data on a nil value");
		}
	}
}
