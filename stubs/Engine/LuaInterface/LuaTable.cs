// Stands in for tolua's LuaInterface.LuaTable: a Lua table that C# keeps and can push back to Lua.
namespace LuaInterface
{
    public class LuaTable : LuaBaseRef
    {
        internal LuaTable(int reference, LuaState state) : base(reference, state)
        {
        }
    }
}
