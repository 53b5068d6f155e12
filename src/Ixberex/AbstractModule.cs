using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// A part of the application that sets itself up when its component wakes.
	/// </summary>
	public class AbstractModule : MonoBehaviour
	{
		private void Awake()
		{
			OnComAwake();
		}

		protected virtual void OnComAwake()
		{
		}
	}
}
