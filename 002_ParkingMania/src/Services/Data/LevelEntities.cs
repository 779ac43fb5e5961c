/*
 * Defines plain data records for triggers, polygons, objectives, paths and placed entities, plus
 * LevelLayers, which arranges a level's render nodes in twelve depth-separated layers. Dynamic
 * nodes are parented under one render node per layer. Static nodes get a depth and are buffered
 * until FlushStaticsToRTree, after which AddStatic inserts them into the scene's R-tree right
 * away. The flush tries to restore a precomputed tree from a JSON file in an "rtree" folder beside
 * the level file, and otherwise inserts the buffered nodes one by one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ParkingMania.Services.Data
{
	using Path = System.IO.Path;
	public class TriggerEntity
	{
		public string Name { get; private set; }
		public bool OneShot { get; private set; }
		public List<TriggerConditionData> Conditions = new List<TriggerConditionData> ();
		public List<TriggerActionData> Actions = new List<TriggerActionData> ();

		public TriggerEntity(string name, bool oneShot)
		{
			Name = name;
			OneShot = oneShot;
		}
	}

	public class TriggerConditionData
	{
		public string Condition;
		public string ConditionOp1;
		public string ConditionOp2;
	}

	public class TriggerActionData
	{
		public string Action;
		public string ActionOp1;
		public string ActionOp2;
	}


	public class PolygonEntity
	{
		public string Name;
		public string Type;
		public List<Vector2> Points = new List<Vector2>();
	}

	public class ObjectiveEntity
	{
		public string Text;
		public int Money;
	}

	public class PathEntity
	{
		public string PathPolygonName;
		public int Speed;
		public string Cartype;
	}

	public class LevelEntity
	{
		public LevelEntityType Type;
		
		public string Name;
		public string ObjectName;
		
		public LevelLayer Layer;

		public Vector2 Position;
		public float Angle;
		public float Scale;
		public bool IsVisible;
		public int AnimationType;

		/// <summary>
		/// Matches exact, case-sensitive names; any other string, null included, maps to Unknown.
		/// </summary>
		public static LevelEntityType GetTypeFromString(string typeName)
		{
			switch (typeName)
			{
				case "Decor":
					return LevelEntityType.Decor;
				case "Car":
					return LevelEntityType.Car;
				case "Trailer":
					return LevelEntityType.Trailer;
				case "Bonus":
					return LevelEntityType.Bonus;
				default:
					return LevelEntityType.Unknown;
			}
		}
	}

	public sealed class LevelLayers : IDisposable
	{
		/// <summary>
		/// Depth gap between layers: layer n sits at (n+1)*10000, so layer 0 is at 10000 and layer
		/// 11 at 120000.
		/// </summary>
		public const float LAYER_DISTANCE = 10000f;

		/// <summary>
		/// Wraps one render node per LevelLayer under the scene root. Add reparents sprites under
		/// it, and Clear detaches it from its parent.
		/// </summary>
		private class Layer
		{
			private LevelLayer _layer;
			public float Depth { get { return _node.Depth; } }
			private RenderNode2D _node=new RenderNode2D (BoundingBox2D.MaxValue);
			
			public Layer(LevelLayer layer, RenderNode2D parent)
			{
				_layer = layer;
				var n=(int)_layer;
				
				_node.Name=_layer.ToString();
				// For example, layer 2 gets depth (2+1)*10000 = 30000.
				_node.Depth = (n+1)*LAYER_DISTANCE;
				
				_node.Parent=parent;
			}
			
			public void Add(RenderNode2D node)
			{
				node.Parent=_node;
			}

			public void Clear()
			{
				_node.Parent = null;
			}
		}
		
		/// <summary>
		/// Indexed by (int)LevelLayer, so only layer values 0 through 11 are valid, the twelve
		/// built in the constructor.
		/// </summary>
		private List<Layer> _layers = new List<Layer> (12);

		private RStarTree<RenderNode2D> _tree;
		
		private List<RenderNode2D> _treeNodes = new List<RenderNode2D> ();
		private RenderNode2D _treeNodesParent = new RenderNode2D ();
		/// <summary>
		/// Last depth given to a static in each layer. It starts at the layer's depth and grows by
		/// one per static, so statics in layer 0 get 10001, 10002 and so on, in insertion order.
		/// </summary>
		private float[] _maxDepthsInTreeLayers = new float[12];

		/// <summary>
		/// True from construction until FlushStaticsToRTree sets the preload buffer to null.
		/// </summary>
		private bool IsBufferingStatics { get { return _staticsBufferPreload != null; } }
		private List<RenderNode2D> _staticsBufferPreload = new List<RenderNode2D> ();
		private List<RenderNode2D> _staticsBufferSkipPreload = new List<RenderNode2D> ();

		public LevelLayers(BasicRenderScene2D scene)
		{
			for(var i=0;i<12;i++)
			{
				var newLayer = new Layer ((LevelLayer)i, scene.RootNode);
				_layers.Add (newLayer);
				_maxDepthsInTreeLayers[i] = newLayer.Depth;
			}
			
			_tree = scene.RTree;
		}
		
		/// <summary>
		/// These switches are static and apply to every LevelLayers instance; with IsUsingRTree
		/// false, statics are handled as dynamic nodes.
		/// </summary>
		public static bool IsUsingRTree=true;
		public static bool IsUsingPreloadedRTree=true;

		/// <summary>
		/// Writes only the alpha channel. AddStatic compares against this exact instance, so only
		/// nodes using it get the night-mask depth.
		/// </summary>
		private static BlendState _nightMaskBlendState=new BlendState{ColorWriteChannels = ColorWriteChannels.Alpha,ColorBlendFunction = BlendFunction.Add,AlphaBlendFunction = BlendFunction.Add,ColorSourceBlend = Blend.InverseSourceAlpha,AlphaSourceBlend = Blend.InverseSourceAlpha,ColorDestinationBlend = Blend.One,AlphaDestinationBlend = Blend.One};

		public static BlendState NightMaskBlendState
		{
			get
			{
				return _nightMaskBlendState;
			}
		}
		
		public void Dispose ()
		{
			// _layers is set to null below, so a second Dispose call does nothing.
			if(_layers!=null)
			{
				foreach(var layer in _layers)
				{
					layer.Clear();
				}
				_layers=null;

				_tree.Clear();
				_tree = null;

				foreach(var node in _treeNodes)
				{
					node.Parent=null;
				}
				_treeNodesParent = null;
			}
		}
		
		public void AddDynamic(RenderNode2D sprite, LevelLayer layer)
		{
			_layers[(int)layer].Add(sprite);
		}
		
		public void AddStatic(RenderNode2D sprite, LevelLayer layer, bool preloadFromJson = false)
		{
			if(!IsUsingRTree)
			{
				AddDynamic(sprite, layer);
				return;
			}
			
			var n=(int)layer;
			// Night-mask nodes go to the layer depth plus 5000, halfway to the next layer. Layer
			// 0's mask sits at 15000, ahead of ordinary statics that start at 10001.
			if(BasicRenderScene2D.GetBlendStateForNode(sprite)==NightMaskBlendState)//Night mask goes in front
			{
				sprite.Depth = _layers[n].Depth + 5000;
			}
			else
			{
				sprite.Depth = ++_maxDepthsInTreeLayers[n];
			}
			
			sprite.Parent=_treeNodesParent;//this invokes the RTree and works OUTSIDE of render tree hierarchy later

			// The preloadFromJson flag is honoured only when IsUsingPreloadedRTree is set;
			// otherwise every buffered node is inserted individually on flush.
			if(IsBufferingStatics)
			{
				if(IsUsingPreloadedRTree)
				{
					if(preloadFromJson)
					{
						_staticsBufferPreload.Add(sprite);
					}
					else
					{
						_staticsBufferSkipPreload.Add(sprite);
					}
				}
				else
				{
					_staticsBufferSkipPreload.Add(sprite);
				}
				return;
			}
			
			_tree.Add(sprite);// using RTree instead of render tree
		}

		/// <summary>
		/// Moves each child of sprite to world space and adds it as a static. World position and
		/// rotation are captured before detaching so the node stays where it was drawn. The
		/// do-while calls First() before checking, so sprite must have at least one child. These
		/// children are never put in the preload list.
		/// </summary>
		public void AddStaticChildren(RenderNode2D sprite, LevelLayer layer)
		{
			if(!IsUsingRTree)
			{
				AddDynamic(sprite, layer);
				return;
			}
			do
			{
				var firstChild=sprite.Children.First();
				var pos = firstChild.WorldPosition;
				var angle = firstChild.WorldRotation;
				firstChild.Parent = null;
				firstChild.Position = pos;
				firstChild.Rotation = angle;
				AddStatic(firstChild, layer,false);
			} while(sprite.Children.Count > 0);
		}
		
		/// <summary>
		/// Ends buffering and empties both buffers into the R-tree. A level at "a/b.json" looks for
		/// its tree in "a/rtree/b.json".
		/// </summary>
		public void FlushStaticsToRTree()
		{
			var levelPreloadRTreeList = _staticsBufferPreload;
			_staticsBufferPreload = null;
			
			var levelOriginalStringPath = DataService.Instance.LoadedLevelPath;
			var levelDir= Path.GetDirectoryName (levelOriginalStringPath);
			var levelFileName = Path.GetFileName (levelOriginalStringPath);
			var levelRTreePathInDir = Path.Combine (levelDir, "rtree",levelFileName);
			
			var loadedRTreeJsonFile =false;
			if(IsUsingPreloadedRTree)
			{
				loadedRTreeJsonFile = _LoadRTreeFile (levelRTreePathInDir, levelPreloadRTreeList);
				// On platforms other than Windows, a missing or rejected tree file fails this
				// assertion; on Windows it only falls back.
				if(!Ixrivan.Engine.Platform.IsWindows)
					Trace.Assert(loadedRTreeJsonFile);
			}
			
			// Fallback: when no precomputed tree was loaded, each preload node is inserted
			// individually.
			if(!loadedRTreeJsonFile)
			{
				foreach(var staticNode in levelPreloadRTreeList)
				{
					_tree.Add(staticNode);
				}
			}
			
			
			// Nodes excluded from preloading are always inserted one by one, whether or not the
			// file loaded.
			foreach(var staticNode in _staticsBufferSkipPreload)
			{
				_tree.Add(staticNode);
			}
			_staticsBufferSkipPreload = null;
		}
		
		/// <summary>
		/// Returns false when no stream is available or DeserializeKeys rejects the data. The JSON
		/// root must be an object, because the cast throws for any other token type.
		/// </summary>
		private bool _LoadRTreeFile(string levelRTreePath, List<RenderNode2D> statics)
		{
			var stream = DataService.Instance.OpenLevelContentStream (levelRTreePath);
			if (stream == null)
				return false;
			{
				JObject parsedFromReader;
				using(var textReader=new StreamReader (stream))
				{
					using(var jsonReader = new JsonTextReader(textReader))
					{
						parsedFromReader = (JObject)JToken.ReadFrom(jsonReader);
					}
				}
				DataService.Instance.CloseLevelContentStream (stream);
				
				if(!_tree.DeserializeKeys(parsedFromReader, statics))
				{
					return false;
				}
				return true;
			}
		}
		
	}
}
