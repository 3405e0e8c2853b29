namespace NordaVan.SceneManagement
{
    /// <summary>
    /// <para>
    /// Struct which wrapps a key with a valuepair.
    /// </para>
    /// </summary>
    public struct SceneID
    {
#region Getter

        /// <summary>The ID by which this scene can be identified.</summary>
        public string ID { get; set; }
        /// <summary>The scene name which this scene is associated with.</summary>
        public string SceneName { get; set; }
        /// <summary>Is true, if the struct is valid</summary>
        public bool IsValid { get{ return !string.IsNullOrEmpty(ID) && !string.IsNullOrEmpty(SceneName); } }
#endregion Getter
    }
}
