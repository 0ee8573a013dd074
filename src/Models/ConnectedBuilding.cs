/*
 * Keeps a graph of buildings on a position map and labels each connected part with a group number.
 * Add links a new building to whatever occupies the cells at its direction offsets, and Remove
 * unlinks it; both then flood-fill the affected nodes with a fresh group. Every traversal takes a
 * new number from a static context counter shared by all instances and stamps it on the nodes it
 * visits, so the nodes themselves hold the visited state and never need clearing. Path,
 * reachability and connectivity queries run over the same links. Subclasses decide which buildings
 * join (IsTarget) and which offsets link (GetDirections), and are told of each change through
 * OnChangeState.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace President.Models
{
	public class BuildingNode : Node<BuildingNode>
	{
		/// <summary>
		/// Never reset. A node counts as visited only when its stamp equals the current search's
		/// number, so stamps left by earlier searches are simply stale.
		/// </summary>
		static int s_searchingContext = 0;
		static int s_currentGroup = 0;

		public static int GenerateContext()
		{
			// Pre-increment, so the first call returns 1 and a new node, whose context starts at
			// 0, never looks visited.
			return s_searchingContext += 1;
		}

		public static int GenerateGroup()
		{
			return s_currentGroup += 1;
		}

		public BuildingModel building;
		public int context;
		public Vector2 pos;

		/// <summary>
		/// The group is stored on the BuildingModel, not on the node, so it stays readable from the
		/// model.
		/// </summary>
		public int group
		{
			get { return building.roadGroup; }
			set { building.roadGroup = value; }
		}

		public BuildingNode(BuildingModel model)
		{
			this.building = model;
			pos = model.pos;
		}
	}


	public class ConnectedBuildings
	{
		protected PositionMap<BuildingNode> m_buildingsMap;
		protected LinkedList<BuildingNode> m_collection;

		// for BFS
		List<BuildingNode> m_starts;
		HashSet<BuildingModel> m_ends;

		public ConnectedBuildings()
		{
			// Each node is marked over every cell of its building's area, so Get on any covered
			// cell returns the same node.
			m_buildingsMap = new PositionMap<BuildingNode>(x => x.building.GetArea());
			m_collection = new LinkedList<BuildingNode>();

			m_starts = new List<BuildingNode>();
			m_ends = new HashSet<BuildingModel>();
		}

		#region Dirs

		/// <summary>
		/// These are the four axis offsets used by Find only; linking uses GetDirections instead.
		/// </summary>
		static Vector2[] dirs =
		{
			new Vector2(-1, 0),
			new Vector2(1, 0),
			new Vector2(0, -1),
			new Vector2(0, 1),
		};

		protected virtual IEnumerable<Direction> GetDirections(BuildingModel building)
		{
			yield return Direction.UL;
			yield return Direction.UR;
			yield return Direction.BL;
			yield return Direction.BR;
		}
		#endregion

		protected virtual bool IsTarget(BuildingModel model) { return true; }

		public BuildingNode Get(Vector2 pos)
		{
			return m_buildingsMap.Get(pos);
		}

		public void Add(BuildingModel model)
		{
			Add(model, model.GetArea());
		}
		/// <summary>
		/// The node is linked before it is marked, so GetConnectedNode cannot find the node itself.
		/// MakeGroup then relabels everything reachable with one new group, which merges parts that
		/// the new building joins; for example, groups 3 and 5 bridged by it both become the new
		/// number.
		/// </summary>
		public virtual BuildingNode Add(BuildingModel model, RectArea area)
		{
			if (!IsTarget(model))
				return null;


			var node = new BuildingNode(model);

			foreach (var other in GetConnectedNode(model))
			{
				Node<BuildingNode>.Link(node, other);
			}

			MakeGroup(node, BuildingNode.GenerateContext());
			m_buildingsMap.Mark(node, area);
			m_collection.AddLast(node);

			OnChangeState();

			return node;
		}

		/// <summary>
		/// Offsets are applied to model.pos only, not to every cell of the area, and empty cells
		/// are skipped.
		/// </summary>
		protected virtual IEnumerable<BuildingNode> GetConnectedNode(BuildingModel model)
		{
			foreach (var d in GetDirections(model))
			{
				var pos = model.pos + d.GetVector();
				var connected = m_buildingsMap.Get(pos);
				if (connected == null)
					continue;
				yield return connected;
			}
		}

		public void Remove(BuildingModel model)
		{
			Remove(model, model.GetArea());
		}

		protected virtual void OnChangeState()
		{
		}

		/// <summary>
		/// A node must be marked at area.pos, because target is dereferenced without a check. The
		/// neighbours are copied first because UnlinkFromOthers empties target.others.
		/// </summary>
		public virtual BuildingNode Remove(BuildingModel model, RectArea area)
		{
			if (!IsTarget(model))
				return null;

			var target = m_buildingsMap.Get(area.pos);
			var nodes = target.others.ToList();
			target.UnlinkFromOthers();
			m_buildingsMap.Unmark(target, area);


			// 연결 공간 재설정.
			var context = BuildingNode.GenerateContext();

			// All neighbours share one context, so a neighbour already reached from an earlier one
			// is skipped and keeps that group; only neighbours the removal cut off get a new
			// group.
			foreach (var node in nodes)
			{
				MakeGroup(node, context);
			}

			m_collection.Remove(target);
			OnChangeState();
			return target;
		}

		/// <summary>
		/// Breadth-first flood from node. Nodes already stamped with this context are skipped, so
		/// each node is labelled at most once per context.
		/// </summary>
		void MakeGroup(BuildingNode node, int context)
		{
			var group = BuildingNode.GenerateGroup();

			Queue<BuildingNode> open = new Queue<BuildingNode>();
			open.Enqueue(node);

			while (open.Count > 0)
			{
				var current = open.Dequeue();

				if (current.context == context)
					continue;

				current.context = context;
				current.group = group;

				foreach (var other in current.others)
				{
					open.Enqueue(other);
				}
			}
		}

		#region Search

		/// <summary>
		/// Each entry points back to the entry it was reached from, so the path can be rebuilt once
		/// an end is found.
		/// </summary>
		private class BfsEntry
		{
			public BuildingNode node;
			public BfsEntry previous;

			public BfsEntry(BuildingNode node, BfsEntry previous = null)
			{
				this.node = node;
				this.previous = previous;
			}
		}

		/// <summary>
		/// The searches start from nodes next to externalStart and stop at nodes next to
		/// externalEnd, so neither building has to be in the graph itself. The shared lists are
		/// cleared before each use.
		/// </summary>
		public List<BuildingModel> GetPathFromExternals(BuildingModel externalStart, BuildingModel externalEnd)
		{
			m_starts.Reset();
			m_ends.Reset();

			foreach (var start in GetConnectedNode(externalStart))
			{
				if (start != null)
					m_starts.Add(start);
			}

			foreach (var end in GetConnectedNode(externalEnd))
			{
				if (end != null)
					m_ends.Add(end.building);
			}


			return GetPath(m_starts, m_ends);
		}


		/// <summary>
		/// Breadth-first search from every start at once, so the first end dequeued lies at the
		/// fewest links from some start. Nodes are stamped when dequeued, not when enqueued, so one
		/// node can sit in the queue more than once. The result is null when starts is empty or no
		/// end can be reached.
		/// </summary>
		List<BuildingModel> GetPath(List<BuildingNode> starts, HashSet<BuildingModel> ends)
		{
			int context = BuildingNode.GenerateContext();
			Queue<BfsEntry> open = new Queue<BfsEntry>();

			foreach (var s in starts)
			{
				open.Enqueue(new BfsEntry(s));
			}

			while (open.Count > 0)
			{
				var entry = open.Dequeue();
				entry.node.context = context;

				if (ends.Contains(entry.node.building))
				{
					return Retrieve(entry);
				}

				foreach (var other in entry.node.others)
				{
					if (other.context == context)
						continue;
					open.Enqueue(new BfsEntry(other, entry));
				}
			}
			return null;
		}

		/// <summary>
		/// BFS로 start로부터 길을 mark.
		/// </summary>
		public void MarkNode(BuildingNode start, System.Func<BuildingNode, bool> isTarget, int context)
		{
			// A node that fails isTarget, start included, is neither stamped nor expanded, so it
			// blocks the spread. The caller supplies context, normally from GenerateContext.
			Queue<BuildingNode> open = new Queue<BuildingNode>();
			open.Enqueue(start);

			while (open.Any())
			{
				var next = open.Dequeue();
				if (!isTarget(next))
					continue;

				if (next.context == context)
					continue;

				next.context = context;

				foreach (var other in next.others)
				{
					open.Enqueue(other);
				}
			}
		}


		/// <summary>
		/// Returns true if isGoal holds for an axis neighbour of start, or for an axis neighbour of
		/// the pos of any building reachable from the buildings next to start. Only each building's
		/// pos is tested, not its whole area.
		/// </summary>
		public bool Find(Vector2 start, System.Func<Vector2, bool> isGoal)
		{
			var context = BuildingNode.GenerateContext();

			// This cheap check settles goals right beside start before any node is queued.
			if (dirs.Any(x => isGoal(start + x)))
				return true;

			// 4방향 큐로 줄줄이 넣기. 안에 null있으면 거르면서.

			Queue<BuildingNode> open = new Queue<BuildingNode>();
			foreach (var startNode in dirs.Select(x => Get(start + x)).NotNull())
			{
				open.Enqueue(startNode);
			}

			while (open.Any())
			{
				var current = open.Dequeue();

				if (current.context == context)
					continue;

				current.context = context;
				// check goal condition;
				if (dirs.Any(x => isGoal(current.building.pos + x)))
					return true;


				foreach (var other in current.others)
				{
					open.Enqueue(other);
				}
			}

			return false;
		}

		/// <summary>
		/// Walks the previous links from the end back to a start; AddFirst reverses the order, so
		/// the list runs from start to end and includes both.
		/// </summary>
		List<BuildingModel> Retrieve(BfsEntry entry)
		{
			var ret = new LinkedList<BuildingModel>();
			for (var e = entry; e != null; e = e.previous)
			{
				ret.AddFirst(e.node.building);
			}

			return ret.ToList();
		}
		protected IEnumerable<BuildingNode> GetNeighboringNodes(BuildingModel building)
		{
			var positions = building.GetNeighboringPositions();

			// Empty cells are dropped, and duplicates are removed with
			// BuildingNodeGroupComparer.Default.
			return positions
				.Select(x => m_buildingsMap.Get(x))
				.Where(x => x != null)
				.Distinct(BuildingNodeGroupComparer.Default);
		}

		/// <summary>
		/// Compares stored group labels and runs no search. It is false when either building has no
		/// neighbouring node.
		/// </summary>
		public bool IsConnected(BuildingModel startBuilding, BuildingModel endBuilding)
		{
			var set1 = new HashSet<int>(GetNeighboringNodes(startBuilding).Select(x => x.group));
			var set2 = new HashSet<int>(GetNeighboringNodes(endBuilding).Select(x => x.group));

			return set1.Overlaps(set2);
		}
		/// <summary>
		/// Runs the same search as GetPathFromExternals; on false, path is null.
		/// </summary>
		public bool TryGetPath(BuildingModel startBuilding, BuildingModel endBuilding, out List<BuildingModel> path)
		{
			path = GetPathFromExternals(startBuilding, endBuilding);
			return path != null;
		}

		#endregion

	}
}
