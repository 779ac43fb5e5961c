/*
 * Holds the parsed contents of one level: its metadata, six entity lists with lookups by name, and
 * the LevelLayers render structure. Replacing LevelLayers disposes the previous instance. Clear
 * empties the six lists through _lists but leaves the metadata and LevelLayers untouched.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Services.Render2D;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.Data
{
	public class LevelContent
	{
		//Shortcuts
		public Rectangle Bounds {get;set;}
		public string Name {get;set;}
		public int Time {get;set;}
		public string BackdropTexture {get;set;}
		public bool IsNightLevel { get; set; }

		//Entity containers
		private readonly List<LevelEntity> _entities = new List<LevelEntity> ();
		public List<LevelEntity> Entities {get{ return _entities; }}
		/// <summary>
		/// Returns the first entity whose name matches, or null; later entries with the same name
		/// can't be reached through this lookup.
		/// </summary>
		public LevelEntity GetEntity(string name) {return _entities.FirstOrDefault(ent => ent.Name == name);}

		private readonly List<TriggerEntity> _triggers = new List<TriggerEntity> ();

		private readonly List<PolygonEntity> _polygons = new List<PolygonEntity> ();
		public List<PolygonEntity> Polygons {get{ return _polygons; }}
		public PolygonEntity GetPolygon(string name) {return _polygons.FirstOrDefault(ent => ent.Name == name);}

		private readonly List<ObjectiveEntity> _objectives = new List<ObjectiveEntity>();
		public List<ObjectiveEntity> Objectives { get { return _objectives; } }

		public List<TriggerEntity> Triggers { get { return _triggers; } }
		public TriggerEntity GetTrigger(string name) { return _triggers.FirstOrDefault(ent => ent.Name == name); }

		private readonly List<PathEntity> _paths = new List<PathEntity> ();
		public List<PathEntity> Paths {get{ return _paths; }}

		private readonly List<LevelEntity> _lights = new List<LevelEntity> ();
		public List<LevelEntity> Lights {get{ return _lights; }}

		//Managed content
		private LevelLayers _levelLayers;
		public LevelLayers LevelLayers
		{
			get { return _levelLayers; }
			set
			{
				// The old layers are disposed before the new value is stored, so assigning null
				// releases the current layers and leaves none.
				if(_levelLayers!=null)
				{
					_levelLayers.Dispose ();
				}
				_levelLayers=value;
			}
		}

		/// <summary>
		/// Replaces by name: each existing trigger that shares a name with an incoming one is
		/// removed, then all incoming triggers are appended. Duplicate names within the incoming
		/// sequence are all kept, and the sequence is enumerated twice.
		/// </summary>
		public void AddTriggers(IEnumerable<TriggerEntity> triggers)
		{
			foreach(var newTrigger in triggers)
			{
				var existingTrigger = GetTrigger(newTrigger.Name);
				if (existingTrigger != null)
					_triggers.Remove(existingTrigger);
			}
			_triggers.AddRange(triggers);
		}

		private readonly List<IList> _lists = new List<IList> ();
		public LevelContent ()
		{
			// Groups the six lists so Clear can empty them in one pass; this replaces the list
			// made by the field initializer. A new entity list left out of this line would survive
			// Clear.
			_lists = new List<IList> { _entities, _triggers, _polygons, _objectives, _paths, _lights };
		}

		public void Clear()
		{
			_lists.ForEach(list => list.Clear());
		}
	}
}
