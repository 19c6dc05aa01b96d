/*
 * A static facade that forwards every file call to one FileManager created in the static
 * constructor. CloudFileManager keeps two folders, a base path and a cloud path. Writes go to both
 * folders. Reads pick whichever copy exists, or the newer one when both exist. Deletes clear both
 * folders. Here both folders are the application's persistent data path and case-insensitive
 * lookups are off, so every operation touches a single folder. WinRTFileManager is an inert
 * implementation whose calls all return false or null.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

public class CloudFile
{
	/// <summary>
	/// Set once by the static constructor before any static member runs; every public method
	/// forwards to it.
	/// </summary>
	static FileManager _file;
	
	static CloudFile()
	{
		string cloudPath = UnityEngine.Application.persistentDataPath;
		// Because cloudPath equals basePath, the write methods skip the second copy, and reads
		// resolve to the same file whichever branch they take.
		_file = new CloudFileManager(UnityEngine.Application.persistentDataPath, cloudPath, false);
	}
	
	public static bool cloudFileDownloaded( string file )
	{
		return _file.cloudFileDownloaded( file );
	}

	public static bool fileIsInCloud(string file)
	{
		return _file.fileIsInCloud( file );
	}
	
	public static bool exists(string file)
	{
		return _file.exists(file);
	}

	public static bool exists(string file, bool ignoreBasePath)
	{
		return _file.exists(file, ignoreBasePath);
	}

	public static bool delete(string file)
	{
		return _file.delete(file);
	}
	
	public static bool writeAllBytes(string file, byte[] bytes)
	{
		return _file.writeAllBytes(file, bytes);
	}

	public static bool writeAllText(string file, string text)
	{
		return _file.writeAllText( file, text );
	}
	
	public static string[] readAllLines(string file)
	{
		return _file.readAllLines( file );
	}

	public static byte[] readAllBytes(string file, bool forceCloudFileMerge)
	{
		return _file.readAllBytes(file, forceCloudFileMerge);
	}

	public static string[] listAllFiles()
	{
		return _file.listAllFiles();
	}

	internal interface FileManager
	{
		bool fileIsInCloud(string fileName);
		bool cloudFileDownloaded(string fileName);
		bool exists(string fileName);
		bool exists(string fileName, bool ignoreBasePath);
		bool delete(string fileName);
		bool writeAllBytes(string fileName, byte[] bytes);
		bool writeAllText(string fileName, string text);
		byte[] readAllBytes(string file, bool forceCloudFileMerge);
		string[] readAllLines(string file);
		string[] listAllFiles();
	}

	/// <summary>
	/// Does no file I/O: every existence, delete and write call returns false, and every read or
	/// list call returns null.
	/// </summary>
	internal class WinRTFileManager : FileManager
	{
		public bool cloudFileDownloaded(string fileName)
		{
			return false;
		}

		public bool fileIsInCloud(string fileName)
		{
			return false;
		}

		public bool exists (string fileName)
		{
			return false;
		}

		public bool exists(string fileName, bool ignoreBasePath)
		{
			return false;
		}
		
		public bool delete(string fileName)
		{
			return false;
		}

		public bool writeAllBytes(string fileName, byte[] bytes)
		{
			return false;
		}

		public bool writeAllText(string fileName, string text)
		{
			return false;
		}

		public byte[] readAllBytes (string file, bool forceCloudFile)
		{
			return null;
		}

		public string[] readAllLines(string file)
		{
			return null;
		}

		public string[] listAllFiles()
		{
			return null;
		}
	}

	internal class CloudFileManager : FileManager
	{
		protected string basePath;
		protected string cloudPath;

		/// <summary>
		/// When true, lookups that miss retry with the lowercased name, and writes and deletes use
		/// only the lowercased name.
		/// </summary>
		protected bool caseInsesitive;

		public CloudFileManager(string basePath, string cloudPath, bool caseInsesitive)
		{
			this.basePath = basePath;
			this.cloudPath = cloudPath;
			this.caseInsesitive = caseInsesitive;
		}

		/// <summary>
		/// When set, existsInternal logs both paths and the full merged file listing on every
		/// existence check.
		/// </summary>
		private static bool debugCloudFile = false;

		/// <summary>
		/// The base class treats every cloud file as present locally; writeAllBytes consults this
		/// before copying into the cloud folder.
		/// </summary>
		public virtual bool cloudFileDownloaded( string File )
		{
			return true;
		}

		/// <summary>
		/// Passing ignoreBasePath as true limits the check to the cloud folder.
		/// </summary>
		public virtual bool fileIsInCloud(string file)
		{
			return exists(file, true);
		}

		public bool exists(string file)
		{
			return exists(file, false);
		}

		/// <summary>
		/// The original name is tried first; the lowercased name is tried only when
		/// case-insensitive mode is on and the first lookup failed.
		/// </summary>
		public bool exists(string file, bool ignoreBasePath)
		{
			return existsInternal(file, ignoreBasePath) || 
					((caseInsesitive) && existsInternal(file.ToLower(), ignoreBasePath));	 
		}

		protected bool existsInternal(string file, bool ignoreBasePath)
		{
			if (debugCloudFile) {
				UnityEngine.Debug.Log ("CloudFileManager:exists() fileName: " + file
											+ "\n cloudPath: " + cloudPath
											+ "\n basePath: " + basePath);
				string	allTheFiles = string.Empty;
				string[] all = listAllFiles();
				if (all != null && all.Length > 0) {
					allTheFiles += "CloudFileManager:exists() all files: ------------\n";
					for (int i = 0; i < all.Length; i++)
					{
						allTheFiles += i.ToString() + ": " + all[i] + "\n";
					}
					UnityEngine.Debug.Log( allTheFiles + "End all files: --------");
				}
			}
			
			// The cloud folder always counts; the base folder counts only when ignoreBasePath is
			// false.
			return 	System.IO.File.Exists(Path.Combine(cloudPath, file)) ||
					(System.IO.File.Exists(Path.Combine(basePath, file)) && !ignoreBasePath);
		}
		
		/// <summary>
		/// In case-insensitive mode only the lowercased name is deleted, so a file stored with
		/// uppercase letters is left in place.
		/// </summary>
		public bool delete(string file)
		{
			if (caseInsesitive)
			{
				return deleteInternal(file.ToLower());
			}

			return deleteInternal(file);
		}

		/// <summary>
		/// Missing files are skipped, so the result is true whether or not anything was deleted.
		/// </summary>
		protected bool deleteInternal(string file)
		{
			if (debugCloudFile) {
				UnityEngine.Debug.Log ("CloudFileManager:delete() " + file);
			}

			string cloudFileName = Path.Combine(cloudPath, file);
			if (System.IO.File.Exists(cloudFileName))
			{
				System.IO.File.Delete(cloudFileName);
			}

			string baseFileName = Path.Combine(basePath, file);
			if (System.IO.File.Exists(baseFileName))
			{
				System.IO.File.Delete(baseFileName);
			}
			
			return true;
		}

		/// <summary>
		/// The base copy is written first, so fileIsInCloud below sees it when both folders are the
		/// same path.
		/// </summary>
		public virtual bool writeAllBytes(string file, byte[] bytes)
		{
			if (caseInsesitive)
			{
				file = file.ToLower();
			}
			
			if (debugCloudFile) {
				UnityEngine.Debug.Log ("CloudFileManager:writeAllBytes() " + file);
			}

			UnityEngine.Debug.Log ("Cloud - writing base path: " + Path.Combine(basePath, file).ToString());
			System.IO.File.WriteAllBytes(Path.Combine(basePath, file), bytes);

			// A cloud copy that exists but is reported as not downloaded is left untouched;
			// otherwise the bytes are mirrored to the cloud folder when it differs from the base
			// folder.
			if (fileIsInCloud(file) && !cloudFileDownloaded(file))
			{
				UnityEngine.Debug.Log ("Cloud - cloud file exists but not downloaded 2.");
			} 
			else if (cloudPath != basePath)
			{
				UnityEngine.Debug.Log ("Cloud - writing cloud path: " + Path.Combine(cloudPath, file).ToString());
				System.IO.File.WriteAllBytes(Path.Combine(cloudPath, file), bytes);
			}

			return true;
		}

		/// <summary>
		/// Unlike writeAllBytes, this mirrors to the cloud folder without checking whether the
		/// cloud copy is downloaded.
		/// </summary>
		public virtual bool writeAllText(string file, string text)
		{
			if (caseInsesitive)
			{
				file = file.ToLower();
			}
			
			if (debugCloudFile) {
				UnityEngine.Debug.Log ("CloudFileManager:writeAllText() " + file);
			}
			
			System.IO.File.WriteAllText(Path.Combine(basePath, file), text);
			if (cloudPath != basePath)
			{
				System.IO.File.WriteAllText(Path.Combine(cloudPath, file), text);
			}
			return true;
		}

		/// <summary>
		/// Returns null when neither folder holds the file. Each folder is probed with the exact
		/// name and then, in case-insensitive mode, with the lowercased name.
		/// </summary>
		public byte[] readAllBytes(string file, bool forceCloudFileMerge)
		{
			if (debugCloudFile) {
				UnityEngine.Debug.Log ("CloudFileManager:readAllBytes() " + file);
			}
			string cloudFileName = Path.Combine(cloudPath, file);
			bool cloudFileExists = System.IO.File.Exists(cloudFileName);
			if (!cloudFileExists && caseInsesitive)
			{
				cloudFileName = Path.Combine(cloudPath, file.ToLower());
				cloudFileExists = System.IO.File.Exists(cloudFileName);
			}

			string baseFileName = Path.Combine(basePath, file);
			bool baseFileExists = System.IO.File.Exists(baseFileName);
			if (!baseFileExists && caseInsesitive)
			{
				baseFileName = Path.Combine(basePath, file.ToLower());
				baseFileExists = System.IO.File.Exists(baseFileName);
			}

			string fileToOpen = cloudFileName;
			if (!cloudFileExists && !baseFileExists) {
				return null;
			}
			
			// The base copy wins when it is the only one, or when the merge is not forced and the
			// base copy's last write time is strictly later. Equal write times, or a forced merge,
			// keep the cloud copy; for example, cloud written at 10:00 and base at 10:05 reads the
			// base file unless forceCloudFileMerge is true.
			if (!cloudFileExists && baseFileExists)
			{
				fileToOpen = baseFileName;
			}
			else
			if( !forceCloudFileMerge && 
				cloudFileExists && 
				baseFileExists && 
				System.IO.File.GetLastWriteTime(cloudFileName) < System.IO.File.GetLastWriteTime(baseFileName) )
			{
				fileToOpen = baseFileName;
			}
			
			return System.IO.File.ReadAllBytes(fileToOpen);
		}
		
		/// <summary>
		/// Resolves paths the same way as readAllBytes, but compares the base file's write time
		/// against getCloudContentChangedTime instead of the cloud file's own write time.
		/// </summary>
		public string[] readAllLines(string file)
		{
			if (debugCloudFile) {
				UnityEngine.Debug.Log ("CloudFileManager:readAllLines() " + file);
			}
			string cloudFileName = Path.Combine(cloudPath, file);
			bool cloudFileExists = System.IO.File.Exists(cloudFileName);
			if (!cloudFileExists && caseInsesitive)
			{
				cloudFileName = Path.Combine(cloudPath, file.ToLower());
				cloudFileExists = System.IO.File.Exists(cloudFileName);
			}
			
			string baseFileName = Path.Combine(basePath, file);
			bool baseFileExists = System.IO.File.Exists(baseFileName);
			if (!baseFileExists && caseInsesitive)
			{
				baseFileName = Path.Combine(basePath, file.ToLower());
				baseFileExists = System.IO.File.Exists(baseFileName);
			}
			
			string fileToOpen = cloudFileName;
			if (!cloudFileExists && !baseFileExists) {
				return null;
			}
			
			// With the base class's constant cloud time, the base copy wins whenever both copies
			// exist and the base file was last written after that constant.
			if (!cloudFileExists && baseFileExists)
			{
				fileToOpen = baseFileName;
			}
			else
			if (System.IO.File.Exists(cloudFileName) && 
				System.IO.File.Exists(baseFileName) && 
				getCloudContentChangedTime(file) < System.IO.File.GetLastWriteTime(baseFileName) )
			{
				fileToOpen = baseFileName;
			}
			
			return System.IO.File.ReadAllLines(fileToOpen);
		}

		/// <summary>
		/// Returns a fixed constant time rather than anything read from disk; subclasses can
		/// override it to supply the real cloud change time.
		/// </summary>
		public virtual DateTime getCloudContentChangedTime(string file)
		{
			if (debugCloudFile) {
				UnityEngine.Debug.Log ("CloudFileManager:getCloudContentChangedTime() " + file);
			}
			return new DateTime(2011, 11, 11);
		}
			
		/// <summary>
		/// Directory.GetFiles returns full paths, so entries only merge when the two folders are
		/// the same path; with equal folders each file appears once.
		/// </summary>
		public string[] listAllFiles()
		{
			string[] cloudFiles = System.IO.Directory.GetFiles(cloudPath);
			string[] baseFiles = System.IO.Directory.GetFiles(basePath);
			
			// When one folder is empty the other folder's array is returned as is, without the
			// merge step.
			if (cloudFiles == null || cloudFiles.Length == 0)
				return baseFiles;
			
			if (baseFiles == null || baseFiles.Length == 0)
				return cloudFiles;
			
			// Cloud entries come first, followed by base entries not already in the list; Contains
			// is a linear scan, so the cost grows with the product of the two counts.
			List<string> all = new List<string>();
			all.AddRange(cloudFiles);
			
			for (int i = 0; i < baseFiles.Length; i++)
			{
				if (!all.Contains(baseFiles[i]))
				{
					all.Add(baseFiles[i]);
				}
			}
			
			return all.ToArray();
		}
	}
}
