/// <summary>
/// Named ids for the input checks in PlayerInputReader.
/// </summary>
public static class InputRefs
{
    public static class Actions
    {
        // Ids of PlayerInputReader.AnyInputExcept: 0 movement, 1 jump, 2 attack, 3 dash.
        public const int Attack = 2;
    }
}
