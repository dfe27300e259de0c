namespace mrs
{
  /// <summary>
  /// Shared empty arrays, so that sends with no target ids allocate nothing.
  /// </summary>
  public static class StaticEmptyArray
  {
    public static class IntEmptyArray
    {
      static readonly int[] s_empty = new int[0];

      public static int[] Get()
      {
        return s_empty;
      }
    }
  }
}
