using System.Reflection;

/// <summary>
/// The scene builders, one file per area (Scenes.Title.cs, Scenes.Map.cs, ...). Each file has a
/// parameterless static method named Register... that calls EngineHost.RegisterScene.
/// </summary>
public static partial class Scenes
{
    public static void RegisterAll()
    {
        foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        {
            if (m.Name.StartsWith("Register") && m.Name != nameof(RegisterAll) && m.GetParameters().Length == 0)
            {
                m.Invoke(null, null);
            }
        }
    }
}
