/*
 * Singleton registry of tools held in a HashSet, so adding the same tool twice stores it only
 * once. Lookups filter by type, and SetToolsActive switches every matching tool while skipping
 * null entries.
 */
using System.Collections.Generic;
using NordaVan.TCore.TUtilities;
using UnityEngine;

namespace NordaVan.TCoreContent.TTools
{
	#region Independent
	public class ToolManager : SingletonCSharp<ToolManager>
	{
		private HashSet<Tool> _tools = new HashSet<Tool> ();

		/// <param name="tool"></param>
		public void AddTool(Tool tool)
		{
			if (_tools == null)
				return;

			_tools.Add (tool);
		}

		/// <param name="tool"></param>
		public void RemoveTool(Tool tool)
		{
			if (_tools == null)
				return;

			_tools.Remove (tool);
		}

		public void SetToolsActive<T>(bool value)
			where T : Tool
		{
			foreach (Tool tool in GetTools<T>())
			{
				if (tool == null)
					continue;

				tool.SetActive (value);
			}
		}

		public T GetTool<T>() where T : Tool
		{
			var t = typeof(T);

			foreach (Tool tool in _tools)
			{
				// Matches the runtime type exactly, so a subclass of T is not found; with several
				// matches, set iteration order decides which is returned.
				if (tool.GetType() == t)
					return tool as T;
			}

			return null;
		}

		/// <returns></returns>
		public List<T> GetTools<T>() where T : Tool
		{
			var t = typeof(T);

			List<T> tools = new List<T> ();

			foreach (Tool tool in _tools)
			{
				if (tool.Type == t)
					tools.Add (tool as T);
			}

			return tools;
		}
	}
	#endregion Independent
}
