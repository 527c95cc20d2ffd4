namespace Domain.UseCases
{
  /// <summary>
  /// A null AuthToken asks for the files without a token.
  /// </summary>
  public struct GetTourFilesParams
  {
    public int TourId;
    public int Resolution;
    public string AuthToken;
  }
}
