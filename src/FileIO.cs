using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Text;

public class FileIO
{
	// path 경로에 각각의 경로를 합친다
	public static string PathCombine(string path1, string path2)
	{
		if (path1 == null || path2 == null)
			return string.Empty;
	
		if (path1.Length > 0 && path1[path1.Length-1] != '/')
			path1 += "/";
		if (path2.Length > 0 && path2[0] == '/')
			path2 = path2.Substring(1);
	
		return path1 + path2;
	}
	
	private static void CheckDirectory(string path) 
	{
		DirectoryInfo info = new DirectoryInfo (path);
		if (!info.Exists)
		{
			info.Create();
			EFDebug.Log("Directory created!");
		}
	}
	
	private static string GetDirectoryPath(string fullpath)
	{
		string[] pathes = fullpath.Split ('/');
		string directoryPath = ".";
		if (pathes.Length > 1)
			directoryPath = fullpath.Substring (0, fullpath.Length - (pathes [pathes.Length - 1].Length + 1));
	
		return directoryPath;
	}

	
	/// <summary>
	/// 바이너리 파일을 저장한다
	/// </summary>
	public static void SaveBinary<T>(T objData, string fullpath) 
	{
		CheckDirectory (GetDirectoryPath (fullpath));
	
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream file = File.Create(fullpath);
		try { binaryFormatter.Serialize(file, objData); }
		finally { file.Close(); }
		
	}
	
	public static void SaveBinary<T>(T objData, string path, string filename) 
	{
		CheckDirectory(path);
	
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream file = File.Create(PathCombine (path, filename));
		try { binaryFormatter.Serialize(file, objData); }
		finally { file.Close(); }
	}
	
	/// <summary>
	/// 바이너리 파일을 읽어 들인다
	/// </summary>
	public static T LoadBinary<T>(string path)
	{
		if (System.IO.File.Exists (path))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			FileStream file = File.Open(path, FileMode.Open);
			T objData;
			try { objData = (T)binaryFormatter.Deserialize(file); }
			finally { file.Close(); }
			
			return objData;
		}
		
		return default(T);
	}
	
	public static T LoadBinary<T>(string path, string filename)
	{
		string fullpath = PathCombine (path, filename);
		if (System.IO.File.Exists (fullpath))
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			FileStream file = File.Open(fullpath, FileMode.Open);
			T objData;
			try { objData = (T)binaryFormatter.Deserialize(file); }
			finally { file.Close(); }
			
			return objData;
		}
		
		return default(T);
	}


	public static void saveBinary<T>(T objData, string fileName)
	{
		string path = Application.persistentDataPath;
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream file = new FileStream(path+"/"+fileName, FileMode.Create);
		try { binaryFormatter.Serialize(file, objData); }
		finally { file.Close(); }
	}
	
	/// <summary>
	/// 바이너리 파일을 읽어 들인다
	/// 파일이 없으면 null
	/// </summary>
	public static T loadBinary<T>(string fileName)
	{
		string path = Application.persistentDataPath;		
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		FileStream file;
		if(System.IO.File.Exists (path+"/"+fileName)){
			file =new FileStream(path+"/"+fileName, FileMode.Open);
		}else{
			return default(T);
		}
		
		
		T objData;
		try { objData = (T)binaryFormatter.Deserialize(file); }
		finally { file.Close(); }
		
		return objData;
	}
	
	/// <summary>
	/// 파일을 저장 할 때 동일폴더에 중복된 파일을 저장 시키면 오류 발생
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="filePath">File path.</param>
	/// <param name="fileName">File name.</param>
	public static bool SaveFileStream(string data, string filePath, string fileName)
	{
		#if UNITY_WEBGL
		// web build exception
		return false;
		#endif
		
		return SaveFileStream(data, filePath + fileName);
	}

	public static bool SaveFileStream(string data, string fullPath)
	{
		#if UNITY_WEBGL
		// web build exception
		return false;
		#endif

		try
		{
			FileStream file = new FileStream(fullPath, FileMode.Create, FileAccess.ReadWrite);
			if(file != null)
			{
                StreamWriter sw = new StreamWriter(file, Encoding.UTF8);
                sw.WriteLine(data);
                sw.Close();
                
                return true;
			}
			else
			{
				EFDebug.Log("FileIO Exception : FileStream is null");
				return false;
			}

		}
		catch
		{
			return false;
		}
	}
	
	public static string loadFileStream(string fullPath)
	{
		#if UNITY_WEBGL
		// web build exception
		return null;
		#endif

		try
		{
			FileStream file = new FileStream(fullPath, FileMode.Open, FileAccess.Read);
			if(file != null)
			{
                StreamReader sr = new StreamReader(file, Encoding.UTF8);
                string text = sr.ReadToEnd();
                sr.Close();
                return text;
			}
		}
		catch
		{

		}
		
		return null;
	}
	
	public static string LoadTextFile(string _path, string _fileName ,string _fileformat = ".json")
	{		
		#if UNITY_WEBGL
		// web build exception
		return string.Empty;
		#endif

		string fileFullpath = null;
		
		if (_path != null && _path.Length > 0){
			fileFullpath = _path + "/" + _fileName;
		}else{
			fileFullpath = _fileName;
		}
		
		if (fileFullpath.IndexOf(_fileformat) < 0)			
			fileFullpath += _fileformat;

		fileFullpath = Application.persistentDataPath + "/" + fileFullpath;
		
		return loadFileStream(fileFullpath);
	}
	
	
	public static bool SaveTextFile (string _path, string _filename, string _text, string _format = null)
	{
		#if UNITY_WEBGL
		// web build exception
		return false;
		#endif

		if (_format != null && _filename.IndexOf(_format) < 0)
			_filename += _format;
		
		string filepath = null;
		
		if (_path != null && _path.Length > 0){
			filepath = _path + "/" + _filename;
		}else{
			filepath = _filename;
		}
		
		filepath = Application.persistentDataPath + "/" + filepath;
		CheckDirectory(GetDirectoryPath(filepath));
		
		return SaveFileStream(_text, filepath);
	}

}
