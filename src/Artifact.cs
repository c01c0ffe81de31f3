namespace Fish
{
    /// <summary>The artifact window's opening choice: the bag sets the artifact's action name before showing it.</summary>
    public class Artifact
    {
        public static string initArtifact = "";
    }
}
