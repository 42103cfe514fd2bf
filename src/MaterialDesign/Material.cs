namespace MaterialDesign
{
    /// <summary>
    /// Glyphs of the Material Design Icons font.
    /// </summary>
    public static class Material
    {
        public const string Home = "\U000F02DC";
        public const string Magnify = "\U000F0349";
        public const string Map_marker = "\U000F034E";
        public const string Bell = "\U000F009A";
    }
}
