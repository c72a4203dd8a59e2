/*
 * Download file names and limits. C_IgnoreCase is StringComparison.OrdinalIgnoreCase, which
 * compares characters without case or culture rules.
 */
using System;

namespace Game.Const
{
	public static class gDownloadConst
	{
		public const StringComparison C_IgnoreCase = StringComparison.OrdinalIgnoreCase;

		public const string C_STR_SERVER_IP_FILE_NAME = "SERVER.INI";

		public const string C_VersionInfoDataName = "PackagesVersion";

		public const string C_STR_DOWNLOAD_PATH_FILE_NAME = "DownloadUrlPath";

		public const int C_MaxDownloadPerUpdate = 20;

		public const int C_MaxRedownloadCountPerFile = 3;
	}
}
