// Stands in for tolua's LuaInterface.LuaBaseRef: a Lua value that C# keeps (a reference in the
// registry of its state) until disposed.
using KeraLua;

namespace LuaInterface
{
    public abstract class LuaBaseRef
    {
        protected int reference;
        protected LuaState luaState;

        protected LuaBaseRef(int reference, LuaState state)
        {
            this.reference = reference;
            luaState = state;
        }

        /// <summary>Lets Lua collect the value.</summary>
        public virtual void Dispose()
        {
            if (luaState != null)
            {
                luaState.Unref(reference);
                luaState = null;
            }
        }

        internal void Push(Lua lua)
        {
            if (luaState == null)
            {
                throw new LuaException("the Lua value was disposed");
            }
            lua.RawGetInteger(LuaRegistry.Index, reference);
        }
    }
}
