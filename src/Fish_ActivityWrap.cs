/*
 * Binds Fish.Activity to Lua as a plain object class. Lua can call GetInfo with a string key, read
 * or assign the static inst field, and read or assign the instance fields config, infos, showTab
 * and lotteryType. Getters resolve the receiver from stack slot 1, push the field value and return
 * 1. Setters read the new value from slot 2, assign it and return 0. The collections are pushed as
 * C# objects rather than converted to Lua tables.
 */
using LuaInterface;

public class Fish_ActivityWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(Fish.Activity), typeof(System.Object));
		L.RegFunction("GetInfo", new LuaInterface.LuaCSFunction(GetInfo));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// inst is static on Fish.Activity, but RegVar registers it the same way as the instance
		// fields. Its accessors never read a receiver.
		L.RegVar("inst", new LuaInterface.LuaCSFunction(get_inst), new LuaInterface.LuaCSFunction(set_inst));
		L.RegVar("config", new LuaInterface.LuaCSFunction(get_config), new LuaInterface.LuaCSFunction(set_config));
		L.RegVar("infos", new LuaInterface.LuaCSFunction(get_infos), new LuaInterface.LuaCSFunction(set_infos));
		L.RegVar("showTab", new LuaInterface.LuaCSFunction(get_showTab), new LuaInterface.LuaCSFunction(set_showTab));
		L.RegVar("lotteryType", new LuaInterface.LuaCSFunction(get_lotteryType), new LuaInterface.LuaCSFunction(set_lotteryType));
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetInfo(System.IntPtr L)
	{
		try
		{
			// Two slots are required: the Activity at slot 1 and the lookup key at slot 2. Lua
			// must therefore call it as activity:GetInfo(key).
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			Fish.Activity obj = (Fish.Activity)LuaInterface.ToLua.CheckObject<Fish.Activity>(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			Fish.Activity.ActivityInfo o = obj.GetInfo(arg0);
			// The returned ActivityInfo is pushed as a C# object, so Lua works with it through the
			// Fish_Activity_ActivityInfoWrap bindings.
			LuaInterface.ToLua.PushObject(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_inst(System.IntPtr L)
	{
		try
		{
			// No stack slot is read, so this returns the same static value whether Lua reaches
			// inst through the class or through an instance.
			LuaInterface.ToLua.PushObject(L, Fish.Activity.inst);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_config(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			// ToObject does no type check, so a receiver that is not a Fish.Activity fails at this
			// cast and is reported through the catch.
			Fish.Activity obj = (Fish.Activity)o;
			System.Collections.Generic.Dictionary<string, Fish.Activity.ActivityInfo> ret = obj.config;
			LuaInterface.ToLua.PushSealed(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			// o is kept outside the try so that the error report can include the receiver, which
			// is null when slot 1 is nil.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index config on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_infos(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity obj = (Fish.Activity)o;
			System.Collections.Generic.List<Fish.Activity.ActivityInfo> ret = obj.infos;
			LuaInterface.ToLua.PushSealed(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index infos on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_showTab(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity obj = (Fish.Activity)o;
			string ret = obj.showTab;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index showTab on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_lotteryType(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity obj = (Fish.Activity)o;
			string ret = obj.lotteryType;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index lotteryType on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_inst(System.IntPtr L)
	{
		try
		{
			// The value comes from slot 2, and slot 1 is never read. CheckObject raises a Lua
			// error if the value is of another type.
			Fish.Activity arg0 = (Fish.Activity)LuaInterface.ToLua.CheckObject<Fish.Activity>(L, 2);
			// Replacing inst changes what every later get_inst call returns and what any C# code
			// reading the static sees.
			Fish.Activity.inst = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_config(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity obj = (Fish.Activity)o;
			// The non-generic CheckObject overload is given the full closed generic type, so a
			// value of any other type at slot 2 raises a Lua error.
			System.Collections.Generic.Dictionary<string, Fish.Activity.ActivityInfo> arg0 = (System.Collections.Generic.Dictionary<string, Fish.Activity.ActivityInfo>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.Dictionary<string, Fish.Activity.ActivityInfo>));
			obj.config = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index config on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_infos(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity obj = (Fish.Activity)o;
			// As with config, slot 2 must hold a C# List of ActivityInfo, and the type is checked
			// against the closed generic type.
			System.Collections.Generic.List<Fish.Activity.ActivityInfo> arg0 = (System.Collections.Generic.List<Fish.Activity.ActivityInfo>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.List<Fish.Activity.ActivityInfo>));
			obj.infos = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index infos on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_showTab(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity obj = (Fish.Activity)o;
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.showTab = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index showTab on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_lotteryType(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.Activity obj = (Fish.Activity)o;
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.lotteryType = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index lotteryType on a nil value");
		}
	}
}
