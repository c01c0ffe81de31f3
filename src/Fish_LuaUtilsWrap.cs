/*
 * Exposes the static functions of Fish.LuaUtils to Lua through hand-written stack wrappers.
 * Register binds each Lua-visible name to one wrapper, and it must run on a state before Lua code
 * can call any of these functions. Each wrapper checks how many arguments are on the Lua stack and
 * of what types, reads them by position starting at 1, calls the matching LuaUtils method, pushes
 * any result, and returns how many values it pushed. Every wrapper catches all exceptions, from
 * the checks or from the call itself, and turns them into Lua errors so they never cross into
 * native code.
 */
using LuaInterface;

/// <summary>
/// Lua binding for the static side of Fish.LuaUtils that the Lua code calls: buttons, bag counts,
/// countdowns, the activity window, EventCenter and NetCenter listening, the instance tables of
/// other scripts, and the requests of the Lua activities. Functions only, called with a dot.
/// </summary>
public class Fish_LuaUtilsWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// The class is registered under the name of Fish.LuaUtils with LuaClient as its base.
		// Every RegFunction between BeginClass and EndClass lands in that class table, so EndClass
		// must come after the last one.
		L.BeginClass(typeof(Fish.LuaUtils), typeof(LuaClient));
		L.RegFunction("BindButton", new LuaInterface.LuaCSFunction(BindButton));
		L.RegFunction("GetItemCount", new LuaInterface.LuaCSFunction(GetItemCount));
		L.RegFunction("CalcCountdown", new LuaInterface.LuaCSFunction(CalcCountdown));
		L.RegFunction("PopActivity", new LuaInterface.LuaCSFunction(PopActivity));
		L.RegFunction("ListenEvent", new LuaInterface.LuaCSFunction(ListenEvent));
		L.RegFunction("IgnoreEvent", new LuaInterface.LuaCSFunction(IgnoreEvent));
		L.RegFunction("TriggerEvent", new LuaInterface.LuaCSFunction(TriggerEvent));
		L.RegFunction("ListenMessage", new LuaInterface.LuaCSFunction(ListenMessage));
		L.RegFunction("IgnoreMessage", new LuaInterface.LuaCSFunction(IgnoreMessage));
		L.RegFunction("GetTable", new LuaInterface.LuaCSFunction(GetTable));
		L.RegFunction("BuyFishCoin", new LuaInterface.LuaCSFunction(BuyFishCoin));
		L.RegFunction("LuckyStrikeDraw", new LuaInterface.LuaCSFunction(LuckyStrikeDraw));
		L.RegFunction("LuckyStrikeBox", new LuaInterface.LuaCSFunction(LuckyStrikeBox));
		L.RegFunction("ThemeSetRemind", new LuaInterface.LuaCSFunction(ThemeSetRemind));
		L.RegFunction("ThemeGet", new LuaInterface.LuaCSFunction(ThemeGet));
		L.RegFunction("ThemeExchange", new LuaInterface.LuaCSFunction(ThemeExchange));
		L.EndClass();
	}

	/// <summary>
	/// This attribute marks the static method as a native callback, so it can be handed to the Lua
	/// runtime on ahead-of-time compiled platforms.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int BindButton(System.IntPtr L)
	{
		try
		{
			// BindButton has two shapes, chosen by the stack size. With 3 arguments there is no
			// extra value; with 4 the fourth is passed on. Any other count raises a Lua error.
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			if (count == 3)
			{
				// CheckObject raises a Lua error when argument 1 is not a GameObject. CheckString
				// and CheckLuaFunction do the same for their own types.
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject<UnityEngine.GameObject>(L, 1);
				string arg1 = LuaInterface.ToLua.CheckString(L, 2);
				LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
				Fish.LuaUtils.BindButton(arg0, arg1, arg2);
				return 0;
			}
			else if (count == 4)
			{
				UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject<UnityEngine.GameObject>(L, 1);
				string arg1 = LuaInterface.ToLua.CheckString(L, 2);
				LuaInterface.LuaFunction arg2 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
				// The extra argument may be any Lua value; the button hands it to the function when clicked.
				object arg3 = LuaInterface.ToLua.ToVarObject(L, 4);
				Fish.LuaUtils.BindButton(arg0, arg1, arg2, arg3);
				return 0;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Fish.LuaUtils.BindButton");
			}
		}
		catch (System.Exception e)
		{
			// Converting the exception into a Lua error makes the calling Lua code fail at this
			// call rather than crashing the host.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetItemCount(System.IntPtr L)
	{
		try
		{
			// The stack must hold exactly one argument, or a Lua error is raised before any value
			// is read.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// luaL_checknumber yields a double, and the cast truncates toward zero. For example,
			// 3.9 becomes item id 3 and -1.5 becomes -1.
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			int o = Fish.LuaUtils.GetItemCount(arg0);
			// The count is pushed as a Lua integer, and the return value 1 tells Lua that one
			// result is on the stack.
			LuaInterface.LuaDLL.lua_pushinteger(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int CalcCountdown(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 1);
			string o = Fish.LuaUtils.CalcCountdown(arg0);
			// The countdown string computed by LuaUtils is handed back as the single Lua result.
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int PopActivity(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 1);
			Fish.LuaUtils.PopActivity(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ListenEvent(System.IntPtr L)
	{
		try
		{
			// Exactly two arguments are required: the event name and the function to call.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			string arg0 = LuaInterface.ToLua.CheckString(L, 1);
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 2);
			Fish.LuaUtils.ListenEvent(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int IgnoreEvent(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 1);
			Fish.LuaUtils.IgnoreEvent(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int TriggerEvent(System.IntPtr L)
	{
		try
		{
			// TriggerEvent does no count check. The name must be present, and every value after it
			// is optional.
			int count = LuaInterface.LuaDLL.lua_gettop(L);
			string arg0 = LuaInterface.ToLua.CheckString(L, 1);
			// The arguments after the event name become its object[]; Lua numbers arrive as double.
			object[] arg1 = LuaInterface.ToLua.ToParamsObject(L, 2, count - 1);
			Fish.LuaUtils.TriggerEvent(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ListenMessage(System.IntPtr L)
	{
		try
		{
			// Listening takes the same name-and-function pair as ListenEvent, but it is routed to
			// LuaUtils.ListenMessage.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			string arg0 = LuaInterface.ToLua.CheckString(L, 1);
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 2);
			Fish.LuaUtils.ListenMessage(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int IgnoreMessage(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 1);
			Fish.LuaUtils.IgnoreMessage(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetTable(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// Argument 1 must be a GameObject and argument 2 a string, in that order.
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckObject<UnityEngine.GameObject>(L, 1);
			string arg1 = LuaInterface.ToLua.CheckString(L, 2);
			LuaInterface.LuaTable o = Fish.LuaUtils.GetTable(arg0, arg1);
			// Whatever table LuaUtils returns is pushed as the one Lua result.
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int BuyFishCoin(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// Both numbers are truncated to int in the same way, one by one, before the call.
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			int arg1 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			Fish.LuaUtils.BuyFishCoin(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LuckyStrikeDraw(System.IntPtr L)
	{
		try
		{
			// Each of the single-id requests that follow checks for exactly one number. It pushes
			// nothing, so Lua receives no result.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			Fish.LuaUtils.LuckyStrikeDraw(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int LuckyStrikeBox(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			Fish.LuaUtils.LuckyStrikeBox(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ThemeSetRemind(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			// The second argument must be a Lua boolean; a number or a string in its place raises
			// a Lua error.
			bool arg1 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			Fish.LuaUtils.ThemeSetRemind(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ThemeGet(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			// No value is pushed, so Lua gets no return value from this call.
			Fish.LuaUtils.ThemeGet(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ThemeExchange(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
			Fish.LuaUtils.ThemeExchange(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
