using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// Marks the save a piece of data belongs to as changed.
	/// </summary>
	public class DataDirtyRecorder
	{
		public bool isDirty { get; internal set; }
	}

	/// <summary>
	/// Saved data that reports its changes to a DataDirtyRecorder.
	/// </summary>
	public class DataDirtyHandler
	{
		// Not a public field, so it is not saved.
		protected internal DataDirtyRecorder m_Recorder;

		public void SetDirtyRecorder(DataDirtyRecorder recorder)
		{
			m_Recorder = recorder;
		}

		public void SetDataDirty()
		{
			if (m_Recorder != null)
			{
				m_Recorder.isDirty = true;
			}
		}
	}

	/// <summary>
	/// A saved data class: InitWithEmptyData fills a new player's data; OnDataLoadFinish runs
	/// after every load, the new player's included.
	/// </summary>
	public abstract class IDataClass : DataDirtyHandler
	{
		public virtual void InitWithEmptyData()
		{
		}

		public virtual void OnDataLoadFinish()
		{
		}
	}

	/// <summary>
	/// Keeps one T as JSON in &lt;persistentDataPath&gt;/&lt;T's name&gt;.json. With autosave on, the data
	/// is written in the frame after its recorder (the data's own) is marked dirty, and on quit.
	/// </summary>
	public class DataClassHandler<T> where T : IDataClass, new()
	{
		private static T s_Data;
		private static DataDirtyRecorder s_Recorder;

		public static T data
		{
			get { return s_Data; }
		}

		private static string savePath
		{
			get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
		}

		public void Load()
		{
			if (File.Exists(savePath))
			{
				s_Data = DataJson.ToObject<T>(File.ReadAllText(savePath));
			}
			else
			{
				s_Data = new T();
				s_Data.InitWithEmptyData();
			}
			s_Recorder = s_Data.m_Recorder;
			s_Data.OnDataLoadFinish();
		}

		public static void Save()
		{
			if (s_Data == null)
			{
				return;
			}
			if (s_Recorder != null)
			{
				s_Recorder.isDirty = false;
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(savePath, DataJson.ToJson(s_Data));
		}

		public void EnableAutoSave()
		{
			TMonoSingleton<DataAutoSaver>.S.Add(SaveIfDirty, Save);
		}

		private static void SaveIfDirty()
		{
			if (s_Recorder != null && s_Recorder.isDirty)
			{
				Save();
			}
		}
	}

	/// <summary>
	/// The hidden object that runs the autosaves each frame and on quit.
	/// </summary>
	internal class DataAutoSaver : TMonoSingleton<DataAutoSaver>
	{
		private readonly List<Action> m_OnFrame = new List<Action>();
		private readonly List<Action> m_OnQuit = new List<Action>();

		public void Add(Action onFrame, Action onQuit)
		{
			if (!m_OnFrame.Contains(onFrame))
			{
				m_OnFrame.Add(onFrame);
				m_OnQuit.Add(onQuit);
			}
		}

		private void LateUpdate()
		{
			m_OnFrame.ForEach(a => a());
		}

		protected override void OnApplicationQuit()
		{
			base.OnApplicationQuit();
			m_OnQuit.ForEach(a => a());
		}
	}

	/// <summary>
	/// LitJson set up for the saves: saved classes are written by their public fields only (their
	/// properties compute or reach other objects), EInt as a plain number.
	/// </summary>
	internal static class DataJson
	{
		static DataJson()
		{
			JsonMapper.RegisterExporter<EInt>((v, w) => w.Write((int)v));
			JsonMapper.RegisterImporter<int, EInt>(v => v);

			MethodInfo register = typeof(DataJson).GetMethod(nameof(RegisterFieldExporter), BindingFlags.NonPublic | BindingFlags.Static);
			foreach (Type type in typeof(DataDirtyHandler).Assembly.GetTypes())
			{
				if (typeof(DataDirtyHandler).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
				{
					register.MakeGenericMethod(type).Invoke(null, null);
				}
			}
		}

		private static void RegisterFieldExporter<TData>()
		{
			JsonMapper.RegisterExporter<TData>((obj, writer) =>
			{
				writer.WriteObjectStart();
				foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					writer.WritePropertyName(field.Name);
					JsonMapper.ToJson(field.GetValue(obj), writer);
				}
				writer.WriteObjectEnd();
			});
		}

		public static string ToJson(object obj)
		{
			return JsonMapper.ToJson(obj);
		}

		public static TData ToObject<TData>(string json)
		{
			return JsonMapper.ToObject<TData>(json);
		}
	}
}
