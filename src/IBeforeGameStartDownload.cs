/*
 * Lets an implementer load itself from one download record and return a bool.
 */
using Game.Download;

public interface IBeforeGameStartDownload
{
	bool DoLoadFromDownload(COneDownloadRec cDnl);
}
