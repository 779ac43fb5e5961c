/*
 * Fills an RStarTree with 300 random boxes and checks every query against a brute-force scan of
 * the list. The checks run on the built tree and again on a copy rebuilt from its serialized keys.
 * Queries are a point at each item's centre plus four windows, and each runs both unfiltered and
 * filtered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Geometry;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ParkingMania.Tests.Engine
{
    public class RStarTreeTests
    {
        sealed class Item
        {
            public int Id;
            public BoundingBox2D Box;
        }

        [Fact]
        public void GetItems_ReturnsExactlyTheIntersectingFilteredItems_AlsoAfterJsonRoundTrip()
        {
            // The fixed seed keeps the boxes, and so the tree's shape, the same on every run.
            var rnd = new Random(1234);
            var items = Enumerable.Range(0, 300).Select(i => new Item
            {
                Id = i,
                Box = BoundingBox2D.FromRect(rnd.Next(0, 1000), rnd.Next(0, 1000), rnd.Next(1, 60), rnd.Next(1, 60)),
            }).ToList();

            // A small node size forces splits, forced reinserts and several levels.
            var tree = new RStarTree<Item>(4, it => it.Box, "test");
            foreach (var item in items)
                tree.Add(item);
            AssertQueriesMatch(tree, items);

            // Levels load their static-node trees this way: keys are indices into the item list.
            var json = tree.SerializeKeys(it => it.Id).ToString();
            var loaded = new RStarTree<Item>(4, it => it.Box, "loaded");
            // DeserializeKeys resolves each key as an index into items. That works here because
            // each Id equals its position in the list.
            Assert.True(loaded.DeserializeKeys(JObject.Parse(json), items));
            AssertQueriesMatch(loaded, items);
        }

        static void AssertQueriesMatch(RStarTree<Item> tree, List<Item> items)
        {
            // A point query at every item's centre makes sure no item is lost, plus a few windows.
            var windows = items.Select(it => BoundingBox2D.FromRect(it.Box.Center.X, it.Box.Center.Y, 0, 0)).Concat(new[]
            {
                BoundingBox2D.FromRect(100, 100, 200, 150),
                BoundingBox2D.FromRect(-10, -10, 2000, 2000),
                BoundingBox2D.FromRect(700, 0, 40, 1000),
                BoundingBox2D.FromRect(3000, 3000, 10, 10),
            });
            // The windows include one covering every item and one far outside all of them, so both
            // a full and an empty result are checked.
            foreach (var window in windows)
            {
                // The Id % 3 filter keeps a third of the items, checking that filtered-out items
                // are dropped while matching ones are still found.
                foreach (Func<Item, bool> filter in new Func<Item, bool>[] { _ => true, it => it.Id % 3 == 0 })
                {
                    var found = new List<Item>();
                    // found starts empty for each query, so it holds only this query's results.
                    tree.GetItems(window, filter, ref found);
                    var expected = items.Where(it => filter(it) && window.IntersectsWith(it.Box)).Select(it => it.Id);
                    // Both sides are sorted by Id, because the tree returns items in its own
                    // order. Comparing the sorted sequences also catches an item returned twice.
                    Assert.Equal(expected.OrderBy(id => id), found.Select(it => it.Id).OrderBy(id => id));
                }
            }
        }
    }
}
