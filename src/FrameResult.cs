namespace SoldeVio.Pda
{
  /// <summary>
  /// How the user left a screen: Next (Apply) or Back (Cancel).
  /// </summary>
  public enum FrameResult
  {
    Apply,
    Cancel
  }
}
