/*
 * Exposes Fish.ActivityTipsPointer to Lua through tolua. Register builds a Lua class over
 * MonoBehaviour and binds it to the static callbacks below: two pointer-event methods, an equality
 * operator, a tostring hook and three read/write fields. Each callback reads its arguments from
 * the Lua stack, acts on the C# object, pushes any result and returns how many values it pushed.
 * Any C# exception is caught and handed to toluaL_exception, so it surfaces as a Lua error instead
 * of crossing the native boundary.
 */
using LuaInterface;

public class Fish_ActivityTipsPointerWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// BeginClass and EndClass must bracket every RegFunction and RegVar call. The second type
		// names the base, so the Lua class chains to the members registered for MonoBehaviour.
		L.BeginClass(typeof(Fish.ActivityTipsPointer), typeof(UnityEngine.MonoBehaviour));
		L.RegFunction("OnPointerDown", new LuaInterface.LuaCSFunction(OnPointerDown));
		L.RegFunction("OnPointerUp", new LuaInterface.LuaCSFunction(OnPointerUp));
		// __eq is the Lua metamethod for ==, so Lua comparisons of these objects go through
		// op_Equality rather than raw userdata identity.
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// Each RegVar pairs a getter with a setter, so the field can be both read and assigned
		// from Lua like a plain property.
		L.RegVar("title", new LuaInterface.LuaCSFunction(get_title), new LuaInterface.LuaCSFunction(set_title));
		L.RegVar("desc", new LuaInterface.LuaCSFunction(get_desc), new LuaInterface.LuaCSFunction(set_desc));
		L.RegVar("autoHide", new LuaInterface.LuaCSFunction(get_autoHide), new LuaInterface.LuaCSFunction(set_autoHide));
		L.EndClass();
	}

	/// <summary>
	/// Marks the static method as callable from native Lua code under AOT builds such as IL2CPP,
	/// where the delegate needs a static callback target.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int OnPointerDown(System.IntPtr L)
	{
		try
		{
			// Exactly two stack slots are required: the receiver at slot 1 (a colon call) and the
			// event data at slot 2. Any other count raises a Lua error.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			Fish.ActivityTipsPointer obj = (Fish.ActivityTipsPointer)LuaInterface.ToLua.CheckObject<Fish.ActivityTipsPointer>(L, 1);
			UnityEngine.EventSystems.PointerEventData arg0 = (UnityEngine.EventSystems.PointerEventData)LuaInterface.ToLua.CheckObject<UnityEngine.EventSystems.PointerEventData>(L, 2);
			obj.OnPointerDown(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int OnPointerUp(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			Fish.ActivityTipsPointer obj = (Fish.ActivityTipsPointer)LuaInterface.ToLua.CheckObject<Fish.ActivityTipsPointer>(L, 1);
			UnityEngine.EventSystems.PointerEventData arg0 = (UnityEngine.EventSystems.PointerEventData)LuaInterface.ToLua.CheckObject<UnityEngine.EventSystems.PointerEventData>(L, 2);
			obj.OnPointerUp(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// ToObject is used instead of CheckObject, so either side may be nil. The
			// UnityEngine.Object == overload then also treats a destroyed object as equal to nil.
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_title(System.IntPtr L)
	{
		// o is declared outside the try so that the catch can pass the receiver, which is null
		// when slot 1 is nil, to toluaL_exception together with the nil-index message.
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			// ToObject does no type check, so a receiver of another type fails at this cast and is
			// reported through the catch.
			Fish.ActivityTipsPointer obj = (Fish.ActivityTipsPointer)o;
			string ret = obj.title;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index title on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_desc(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.ActivityTipsPointer obj = (Fish.ActivityTipsPointer)o;
			string ret = obj.desc;
			LuaInterface.LuaDLL.lua_pushstring(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index desc on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_autoHide(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.ActivityTipsPointer obj = (Fish.ActivityTipsPointer)o;
			bool ret = obj.autoHide;
			LuaInterface.LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index autoHide on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_title(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.ActivityTipsPointer obj = (Fish.ActivityTipsPointer)o;
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.title = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index title on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_desc(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.ActivityTipsPointer obj = (Fish.ActivityTipsPointer)o;
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.desc = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index desc on a nil value");
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_autoHide(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			Fish.ActivityTipsPointer obj = (Fish.ActivityTipsPointer)o;
			// luaL_checkboolean requires a Lua boolean at slot 2, so assigning a value of another
			// type raises a Lua error.
			bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			obj.autoHide = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o, "attempt to index autoHide on a nil value");
		}
	}
}
