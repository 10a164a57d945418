using System.IO;

namespace ParatiePlus.Util
{
	/// <summary>
	/// Class describing the feed url source
	/// </summary>
	public static class FeedUrlSource
	{
		private static string www;
		private static string url;
		private static string urlENG;

		/// <summary>
		/// Gets the url from file source
		/// </summary>
		public static string Url
		{
			get
			{
				try
				{
					// The file is read again on every get, so changes to it take effect without a
					// restart; a missing or unreadable file gives an empty string.
					url = File.ReadAllText(Path.Combine(ServiceLocator.ApplicationService.DataFolderPath, $"RSS\\FeedSource.txt"));
				}
				catch
				{
					url = string.Empty;
				}

				return url;
			}
		}

		/// <summary>
		/// Gets the urlENG from file source
		/// </summary>
		public static string UrlENG
		{
			get
			{
				try
				{
					urlENG = File.ReadAllText(Path.Combine(ServiceLocator.ApplicationService.DataFolderPath, $"RSS\\FeedSourceENG.txt"));
				}
				catch
				{
					urlENG = string.Empty;
				}

				return urlENG;
			}
		}

		/// <summary>
		/// Gets the www source.
		/// </summary>
		public static string WWW
		{
			get
			{
				try
				{
					www = File.ReadAllText(Path.Combine(ServiceLocator.ApplicationService.DataFolderPath, $"RSS\\wwwSource.txt"));
				}
				catch
				{
					// Unlike the feed addresses, a read failure here falls back to a fixed site
					// address instead of an empty string.
					www = "https://www.vendor.example";
				}

				return www;
			}
		}
	}
}
