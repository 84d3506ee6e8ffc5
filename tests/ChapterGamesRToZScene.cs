// Scene pieces the chapter games R_Word to Zuma share beyond Host: a match-3 board and a way to play it.
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeRio.GameUtil;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    static class ChapterGamesRToZScene
    {
        /// <summary>A match-3 board of size×size cells filled by the default generator with candies of
        /// the given number of types.</summary>
        public static CandyCrushGame Board(int size, int types)
        {
            // The grid keeps one CandyCrushCellArray per row in grid.grid, each with size cells,
            // so a cell is reached as grid.grid[r].elements[c].
            var grid = new GameObject("grid").AddComponent<CandyCrushGrid>();
            grid.grid = new CandyCrushCellArray[size];
            for (int r = 0; r < size; r++)
            {
                grid.grid[r] = new CandyCrushCellArray(size);
                for (int c = 0; c < size; c++)
                {
                    var go = new GameObject("cell" + r + c);
                    go.transform.SetParent(grid.transform, false);
                    // Cells are spaced 1.1 apart with row 0 at the top and are centred by the
                    // integer size / 2: for size 5 that is 2, so x runs from -2.2 to 2.2 and y
                    // from 2.2 down to -2.2.
                    go.transform.position = new Vector3(1.1f * (c - size / 2), 1.1f * (size / 2 - r), 0);
                    go.AddComponent<BoxCollider2D>();
                    CandyCrushCell cell = go.AddComponent<CandyCrushCell>();
                    // The stored row and column equal the cell's indexes in grid.grid; tests read
                    // them back through position.
                    cell.position = new GridPoint { row = r, col = c };
                    grid.grid[r].elements[c] = cell;
                }
            }
            // Each prefab's type equals its index, so the board's candies carry types 0 to types -
            // 1.
            var prefabs = new CandyCrushElement[types];
            for (int t = 0; t < types; t++)
            {
                GameObject p = Player.NewPrefab("candy" + t);
                prefabs[t] = p.AddComponent<CandyCrushElement>();
                prefabs[t].type = t;
                prefabs[t].movable = prefabs[t].matchable = true;
                prefabs[t].sRenderers = new[] { p.AddComponent<SpriteRenderer>() };
                prefabs[t].explodeEffectPrefab = Player.NewPrefab("explosion");
            }
            return Host.Make<CandyCrushGame>("CandyCrush", g =>
            {
                g.grid = grid;
                g.candyGenerator = Host.Make<DefaultCandyGenerator>("generator", d => d.candiePrefabs = prefabs);
                g.ExplosionFX = Host.Clip("explosion"); g.clickFX = Host.Clip("click");
            });
        }

        /// <summary>Swaps pairs of neighbouring candies that line up three of a kind, as a child would,
        /// until over() holds.</summary>
        public static void PlayBoard(CandyCrushGame game, Func<bool> over)
        {
            // move counts every pass, including passes that find no move, and the assertion fails
            // a game that has not ended after 200 of them.
            for (int move = 0; !over(); move++)
            {
                Assert.True(move < 200, "no end after 200 moves");
                Assert.True(Player.RunUntil(() => over() || Settled(game), 20), "the board does not settle");
                // RunUntil may have stopped because over() turned true, so this is checked before
                // the board is read.
                if (over()) break;
                var moves = Moves(game.grid);
                if (moves.Count == 0) { Player.RunFor(1); continue; }
                // The pass number modulo the list length spreads picks over the moves found: on
                // pass 7 with 3 moves, index 1 is taken.
                var (a, b) = moves[move % moves.Count];
                Host.ClickOn(a.gameObject);
                Host.ClickOn(b.gameObject);
            }
        }

        static bool Settled(CandyCrushGame game)
        {
            // The board counts as settled only while the game is enabled and every cell of every
            // row holds a candy that isReady.
            return game.gameEnabled && game.grid.grid.All(row => row.elements.All(c => c.HasCandy && c.isReady));
        }

        static List<(CandyCrushCell, CandyCrushCell)> Moves(CandyCrushGrid grid)
        {
            // The grid is taken as square, so n counts the rows and also bounds the columns.
            int n = grid.Length;
            int[,] t = new int[n, n];
            // The types are copied so that the trial swaps below change only this array and not
            // the scene.
            for (int r = 0; r < n; r++) for (int c = 0; c < n; c++) t[r, c] = grid[r][c].currentCandy.type;
            var moves = new List<(CandyCrushCell, CandyCrushCell)>();
            // Each cell is paired only with its right and lower neighbour, so every adjacent pair
            // is tried once, and pairs past the last row or column are skipped.
            for (int r = 0; r < n; r++)
                for (int c = 0; c < n; c++)
                    foreach (var (r2, c2) in new[] { (r, c + 1), (r + 1, c) })
                    {
                        if (r2 >= n || c2 >= n) continue;
                        // The swap is undone right after the check, so each trial starts from the
                        // board as it is.
                        Swap(t, r, c, r2, c2);
                        if (Line(t, r, c) || Line(t, r2, c2)) moves.Add((grid[r][c], grid[r2][c2]));
                        Swap(t, r, c, r2, c2);
                    }
            return moves;
        }

        static void Swap(int[,] t, int r, int c, int r2, int c2) { int x = t[r, c]; t[r, c] = t[r2, c2]; t[r2, c2] = x; }

        /// <summary>Whether the candy at (r, c) is in a row or column of three alike.</summary>
        static bool Line(int[,] t, int r, int c)
        {
            // Run counts matching cells stepping away from (r, c) in one direction until an edge
            // or a different type, excluding the start cell; two matches on one axis plus the cell
            // make three, as types 1 1 1 in a row read from the middle give 1 + 1 = 2.
            int n = t.GetLength(0), k = t[r, c];
            int Run(int dr, int dc) { int i = 1; while (r + dr * i >= 0 && r + dr * i < n && c + dc * i >= 0 && c + dc * i < n && t[r + dr * i, c + dc * i] == k) i++; return i - 1; }
            return Run(0, -1) + Run(0, 1) >= 2 || Run(-1, 0) + Run(1, 0) >= 2;
        }
    }
}
