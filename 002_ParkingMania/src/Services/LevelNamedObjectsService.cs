using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Services;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services
{
	/// <summary>
	/// Stores named Bunches and gives access to them during level logic execution.
	/// </summary>
	public class LevelNamedObjectsService : GameComponent
	{
#region Singleton
		/// <summary>
		/// Set by the constructor and cleared on dispose, so it is null before construction and
		/// after disposal.
		/// </summary>
		public static LevelNamedObjectsService Instance { get; private set; }
#endregion

		Dictionary<string, Bunch> _bunches;

		public LevelNamedObjectsService(Game game)
			: base(game)
		{
			Instance = this;
			base.Enabled = false;
		}

		public override void Initialize()
		{
			// The dictionary exists only after Initialize; registering or looking up before that
			// throws.
			_bunches = new Dictionary<string, Bunch>();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_bunches = null;
				Instance = null;
			}
			base.Dispose(disposing);
		}

		public void RegisterBunch(Bunch bunch, string name)
		{
			// Indexer assignment, so registering an existing name replaces the earlier Bunch
			// instead of throwing.
			_bunches[name] = bunch;
		}

		public void UnRegisterBunch(string name)
		{
			_bunches.Remove(name);
		}

		/// <summary>
		/// Returns null rather than throwing when the name is not registered.
		/// </summary>
		public Bunch GetBunch(string name)
		{
			Bunch b;
			if (_bunches.TryGetValue(name, out b))
				return b;
			else
				return null;
		}

		/// <summary>
		/// Yields multiple Bunches whose names start with the specific prefix.
		/// The match is case-sensitive.
		/// </summary>
		public IEnumerable<Bunch> GetBunchesByMask(string prefix)
		{
			// Iterated lazily; registering or removing Bunches while a caller is still enumerating
			// throws.
			foreach (var kv in _bunches)
			{
				if (kv.Key.StartsWith(prefix))
					yield return kv.Value;
			}
		}

		public void Clear()
		{
			_bunches.Clear();
		}
	}
}
