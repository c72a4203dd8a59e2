/*
 * Declares a callback type that takes one download record and returns a bool.
 */
namespace Game.Download
{
    public delegate bool FuncAfterDownloadDo(COneDownloadRec cownload);
}
