using LuaInterface;

/// <summary>
/// Registers the generated wraps in the Lua state, each class in the module of its namespace (a
/// nested class in the table of its outer class); LuaClient calls it when it makes the state.
/// </summary>
public static class LuaBinder
{
    public static void Bind(LuaState L)
    {
        L.BeginModule(null);
        L.BeginModule("Fish");
        Fish_ActivityWrap.Register(L);
        Fish_ActivityTipsPointerWrap.Register(L);
        Fish_LuaUtilsWrap.Register(L);
        L.BeginModule("Activity");
        Fish_Activity_ActivityInfoWrap.Register(L);
        L.EndModule();
        L.EndModule();
        L.BeginModule("System");
        L.BeginModule("Collections");
        L.BeginModule("Generic");
        System_Collections_Generic_Dictionary_string_Fish_Activity_ActivityInfoWrap.Register(L);
        L.EndModule();
        L.EndModule();
        L.EndModule();
        L.EndModule();
    }
}
