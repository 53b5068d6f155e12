using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	/// <summary>
	/// A list of rows: the first child is the row template (kept hidden); SetDataCount shows that
	/// many copies of it and hands each to the cell renderer with its index.
	/// </summary>
	public class USimpleListView : MonoBehaviour
	{
		private Action<Transform, int> m_CellRenderer;
		private Transform m_Template;
		private readonly List<Transform> m_Cells = new List<Transform>();

		public void SetCellRenderer(Action<Transform, int> renderer)
		{
			m_CellRenderer = renderer;
		}

		public void SetDataCount(int count)
		{
			if (m_Template == null)
			{
				if (transform.childCount == 0)
				{
					return;
				}
				m_Template = transform.GetChild(0);
				m_Template.gameObject.SetActive(false);
			}
			for (int i = 0; i < count || i < m_Cells.Count; i++)
			{
				if (i == m_Cells.Count)
				{
					m_Cells.Add(Instantiate(m_Template, transform));
					m_Cells[i].name = m_Template.name + i;
				}
				m_Cells[i].gameObject.SetActive(i < count);
				if (i < count && m_CellRenderer != null)
				{
					m_CellRenderer(m_Cells[i], i);
				}
			}
		}
	}

	/// <summary>
	/// Base of the row components that a USimpleListView template carries.
	/// </summary>
	public class IUListItemView : MonoBehaviour
	{
	}

	/// <summary>
	/// Base of UI objects placed at positions in the game world (pop coins, the guide hand).
	/// </summary>
	public class WorldUIBindPos : MonoBehaviour
	{
	}

	/// <summary>
	/// An image whose picture comes from a URL (the player's portrait). It keeps the URL; the
	/// picture is art that this build does not fetch.
	/// </summary>
	public class NetImageView : MonoBehaviour
	{
		public string imageUrl { get; set; }
	}

	/// <summary>
	/// Shows its frames one after another on the Image beside it, once or looping.
	/// </summary>
	public class ImageFrameAnim : MonoBehaviour
	{
		[SerializeField] private List<Sprite> m_Frames;
		[SerializeField] private float m_FrameTime = 0.1f;

		public void Play(bool loop)
		{
			StartCoroutine(PlayFrames(loop));
		}

		private IEnumerator PlayFrames(bool loop)
		{
			Image image = GetComponent<Image>();
			do
			{
				foreach (Sprite frame in m_Frames)
				{
					if (image != null)
					{
						image.sprite = frame;
					}
					yield return new WaitForSeconds(m_FrameTime);
				}
			}
			while (loop && m_Frames.Count > 0);
		}
	}
}
