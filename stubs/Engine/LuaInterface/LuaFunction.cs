// Stands in for tolua's LuaInterface.LuaFunction: a Lua function that C# calls; an error in it
// comes out as a LuaException.
namespace LuaInterface
{
    public class LuaFunction : LuaBaseRef
    {
        internal LuaFunction(int reference, LuaState state) : base(reference, state)
        {
        }

        public void Call()
        {
            Owner().Call(this, new object[0]);
        }

        /// <summary>Calls it with one argument, pushed as ToLua.Push does (an array as one userdata).</summary>
        public void Call<T1>(T1 arg1)
        {
            Owner().Call(this, new object[] { arg1 });
        }

        private LuaState Owner()
        {
            if (luaState == null)
            {
                throw new LuaException("the Lua function was disposed");
            }
            return luaState;
        }
    }
}
