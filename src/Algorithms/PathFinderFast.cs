using System;
using System.Collections.Generic;
using System.Drawing;

namespace Algorithms
{
	/// <summary>
	/// Estimate of the steps left to the target. Manhattan counts them along the axes.
	/// </summary>
	public enum HeuristicFormula
	{
		Manhattan
	}

	/// <summary>
	/// One cell of a found path.
	/// </summary>
	public struct PathFinderNode
	{
		public int X;
		public int Y;
	}

	/// <summary>
	/// A* search on a byte grid: a cell of 0 is blocked, any other value is free. Point.X is the
	/// grid's first index.
	/// </summary>
	public class PathFinderFast
	{
		// The first four steps are orthogonal, the last four diagonal.
		private static readonly int[,] mSteps = { { 1, 0 }, { 0, 1 }, { -1, 0 }, { 0, -1 }, { 1, 1 }, { -1, 1 }, { 1, -1 }, { -1, -1 } };

		private byte[,] mGrid;

		public HeuristicFormula Formula = HeuristicFormula.Manhattan;

		/// <summary>
		/// With false, steps go only between orthogonal neighbours.
		/// </summary>
		public bool Diagonals = true;

		public PathFinderFast(byte[,] grid)
		{
			mGrid = grid;
		}

		/// <summary>
		/// A shortest path over free cells, from end back to start with both included. start is not
		/// checked, as it holds the piece that moves. Null when end is blocked or not reached.
		/// </summary>
		public List<PathFinderNode> FindPath(Point start, Point end)
		{
			int width = mGrid.GetLength(0);
			int height = mGrid.GetLength(1);
			if (end.X < 0 || end.Y < 0 || end.X >= width || end.Y >= height || mGrid[end.X, end.Y] == 0)
				return null;

			// cost is the steps from start plus one, so 0 marks a cell not reached yet.
			int[,] cost = new int[width, height];
			Point[,] parent = new Point[width, height];
			bool[,] closed = new bool[width, height];
			List<Point> open = new List<Point>();
			cost[start.X, start.Y] = 1;
			open.Add(start);

			while (open.Count > 0)
			{
				int best = 0;
				for (int i = 1; i < open.Count; i++)
				{
					if (cost[open[i].X, open[i].Y] + Estimate(open[i], end) < cost[open[best].X, open[best].Y] + Estimate(open[best], end))
						best = i;
				}
				Point p = open[best];
				open.RemoveAt(best);

				if (p == end)
				{
					List<PathFinderNode> path = new List<PathFinderNode>();
					for (Point q = end; ; q = parent[q.X, q.Y])
					{
						PathFinderNode node;
						node.X = q.X;
						node.Y = q.Y;
						path.Add(node);
						if (q == start)
							return path;
					}
				}

				closed[p.X, p.Y] = true;
				for (int s = 0; s < (Diagonals ? 8 : 4); s++)
				{
					int x = p.X + mSteps[s, 0];
					int y = p.Y + mSteps[s, 1];
					if (x < 0 || y < 0 || x >= width || y >= height || mGrid[x, y] == 0 || closed[x, y])
						continue;
					if (cost[x, y] == 0)
						open.Add(new Point(x, y));
					else if (cost[x, y] <= cost[p.X, p.Y] + 1)
						continue;
					cost[x, y] = cost[p.X, p.Y] + 1;
					parent[x, y] = p;
				}
			}
			return null;
		}

		private int Estimate(Point from, Point to)
		{
			return Math.Abs(from.X - to.X) + Math.Abs(from.Y - to.Y);
		}
	}
}
