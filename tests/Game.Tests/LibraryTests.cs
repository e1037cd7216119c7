// The library classes called directly: heap, deck, sack, rig and the maths helpers.
using System;
using System.Collections.Generic;
using System.Linq;
using MITETOR.Collections;
using MITETOR.RandomCollections;
using MITETOR.Unity.Math;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LibraryTests
    {
        // Pushes keys with repeats (as HeapTest does) and pops them all.
        static List<int> PopAll(BinaryHeap<int, string> heap)
        {
            var keys = new List<int>();
            while (heap.count > 0)
            {
                var pair = heap.Pop();
                // Each value was stored as "v" plus its key, so this checks that values stay
                // paired with their keys through the heap's reordering.
                Assert.Equal("v" + pair.Key, pair.Value);
                keys.Add(pair.Key);
            }
            return keys;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HeapPopsInKeyOrder(bool isMaxHeap)
        {
            // A fixed seed, so the pushed keys are the same on each run.
            var rng = new System.Random(7);
            var heap = new BinaryHeap<int, string>(isMaxHeap);
            var pushed = new List<int>();
            for (int i = 0; i < 40; i++)
            {
                // 40 draws from 25 possible keys guarantee repeats.
                int key = rng.Next(0, 25);
                pushed.Add(key);
                heap.Push(key, "v" + key);
            }
            pushed.Sort();
            // Expected pop order: ascending for a min-heap, descending for a max-heap.
            if (isMaxHeap) pushed.Reverse();
            Assert.Equal(pushed, PopAll(heap));
            // Popping an empty heap throws rather than returning a default pair.
            Assert.Throws<ArgumentOutOfRangeException>(() => heap.Pop());
        }

        [Fact]
        public void HeapReplaceReturnsRootAndKeepsOrder()
        {
            var heap = new BinaryHeap<int, string>(false);
            foreach (int key in new[] { 5, 2, 8, 3, 9 })
                heap.Push(key, "v" + key);
            // Replace returns the old root, the minimum 2, and inserts 7 in its place, so the
            // count stays at 5.
            Assert.Equal(2, heap.Replace(7, "v7").Key);
            Assert.Equal(5, heap.count);
            Assert.Equal(new[] { 3, 5, 7, 8, 9 }, PopAll(heap));
        }

        [Fact]
        public void DeckDrawsEveryCardOnceAndPeekShowsTheNextDraw()
        {
            var deck = new Deck<string>();
            deck.DeepAdd("A", 1, true);
            deck.DeepAdd("B", 2, true);
            deck.DeepAdd("C", 1, true);
            var drawn = new List<string>();
            while (!deck.isEmpty)
            {
                string next = deck.Peek();
                Assert.Equal(next, deck.Draw(false));
                drawn.Add(next);
            }
            drawn.Sort();
            // DeepAdd with count 2 put two B cards in, so four draws empty the deck.
            Assert.Equal(new[] { "A", "B", "B", "C" }, drawn);
            Assert.Null(deck.Draw(false));
            Assert.Null(deck.Peek());
            // deepCount still counts all four added cards after every draw.
            Assert.Equal(4, deck.deepCount);
        }

        [Fact]
        public void DeckRefillsWhenAsked()
        {
            var deck = new Deck<string>();
            deck.DeepAdd("A", 2, true);
            deck.Draw(true);
            deck.Draw(true);
            // Drawing the last card with refill true has already restocked both cards.
            Assert.False(deck.isEmpty);
            Assert.Equal(2, deck.shallowCount);
            deck.Draw(false);
            deck.Draw(false);
            Assert.True(deck.isEmpty);
            Assert.Equal("A", deck.Draw(true));
            // On an empty deck, Draw(true) refills to 2 and draws one, leaving 1.
            Assert.Equal(1, deck.shallowCount);
        }

        [Fact]
        public void SackGivesEachItemOnceThenRefills()
        {
            var sack = new Sack<int>(1, 2, 3, 4);
            for (int round = 0; round < 3; round++)
            {
                // Each round of four refilling draws yields 1 to 4 once each, in any order.
                var got = Enumerable.Range(0, 4).Select(i => sack.GetValue(true)).OrderBy(v => v);
                Assert.Equal(new[] { 1, 2, 3, 4 }, got);
            }
            // An empty sack returns the type's default, 0 for int.
            Assert.Equal(0, new Sack<int>().GetValue(true));
            // These four non-refilling draws still return 1 to 4, so the twelfth refilling draw
            // left the sack full.
            var once = Enumerable.Range(0, 4).Select(i => sack.GetValue(false)).OrderBy(v => v);
            Assert.Equal(new[] { 1, 2, 3, 4 }, once);
            Assert.True(sack.isEmpty);
            Assert.Equal(0, sack.GetValue(false));
        }

        // Four values of one copy each, as the spawner fills its lanes.
        static Rig<string> FourLanes()
        {
            var rig = new Rig<string>();
            foreach (string lane in new[] { "a", "b", "c", "d" })
                rig.Add(lane, 1, true);
            return rig;
        }

        [Fact]
        public void RigReturnsOnlyAddedValues()
        {
            // Seeding Unity's random generator makes the draws repeatable.
            UnityEngine.Random.InitState(3);
            var rig = FourLanes();
            var seen = new HashSet<string>();
            for (int i = 0; i < 200; i++)
                seen.Add(rig.GetValue());
            // All four lanes appear within 200 draws.
            Assert.Equal(new[] { "a", "b", "c", "d" }, seen.OrderBy(v => v));
            var single = new Rig<string>();
            // An empty rig returns null; once a value is added, that value is always drawn.
            Assert.Null(single.GetValue());
            single.Add("x");
            Assert.Equal("x", single.GetValue());
        }

        [Fact]
        public void RigNeverReturnsTheWithheldValue()
        {
            UnityEngine.Random.InitState(5);
            var rig = FourLanes();
            for (int i = 0; i < 400; i++)
            {
                // Withholds indices 0 to 3 in turn, so each lane is withheld 100 times.
                int withhold = i % 4;
                Assert.NotEqual(withhold, rig.IndexOf(rig.GetValue(withhold)));
            }
            // Withholding every index leaves nothing to withhold: the draw still returns.
            Assert.True(rig.Contains(rig.GetValue(new[] { 0, 1, 2, 3 })));
            // The list overload behaves like the array overload.
            Assert.True(rig.Contains(rig.GetValue(new List<int> { 0, 1, 2, 3 })));
        }

        [Fact]
        public void RigDrawsOnAfterAValueIsRemoved()
        {
            UnityEngine.Random.InitState(9);
            var rig = FourLanes();
            // Remove(1) takes out the value at index 1, "b", and reports success.
            Assert.True(rig.Remove(1));
            for (int i = 0; i < 50; i++)
                Assert.Contains(rig.GetValue(), new[] { "a", "c", "d" });
        }

        [Fact]
        public void QuadrantCountsAxesAsTheUpperRightSide()
        {
            var o = new Vector2(1, 1);
            // Quadrants are numbered counterclockwise from the upper right, around the reference
            // (1, 1).
            Assert.Equal(1, Mattf.Quadrant(new Vector2(2, 2), o));
            Assert.Equal(2, Mattf.Quadrant(new Vector2(0, 2), o));
            Assert.Equal(3, Mattf.Quadrant(new Vector2(0, 0), o));
            Assert.Equal(4, Mattf.Quadrant(new Vector2(2, 0), o));
            // A point on the reference itself counts as quadrant 1.
            Assert.Equal(1, Mattf.Quadrant(o, o));
        }

        [Fact]
        public void IsClockwiseFollowsTheTurnAroundTheReference()
        {
            var o = Vector2.zero;
            Assert.True(Mattf.IsClockwise(new Vector2(1, 2), new Vector2(2, 1), o));    // same quadrant
            Assert.False(Mattf.IsClockwise(new Vector2(2, 1), new Vector2(1, 2), o));
            Assert.False(Mattf.IsClockwise(new Vector2(1, 1), new Vector2(-1, 1), o));  // next quadrant
            Assert.True(Mattf.IsClockwise(new Vector2(-1, 1), new Vector2(1, 1), o));
            Assert.True(Mattf.IsClockwise(new Vector2(1, 1), new Vector2(1, -2), o));   // across the +x axis
            Assert.False(Mattf.IsClockwise(new Vector2(1, -2), new Vector2(1, 1), o));
            Assert.True(Mattf.IsClockwise(new Vector2(2, 1), new Vector2(-1, -2), o));  // opposite quadrants
            Assert.False(Mattf.IsClockwise(new Vector2(-1, -2), new Vector2(2, 1), o));
            // Going from (1, 1) to (-1, -1) is a half turn, which counts as clockwise.
            Assert.True(Mattf.IsClockwise(new Vector2(1, 1), new Vector2(-1, -1), o));  // through the reference
        }

        [Fact]
        public void NormalUnitVectorIsAUnitPerpendicular()
        {
            Vector2 right = Mattf.NormalUnitVector(new Vector2(3, 4));
            Vector2 left = Mattf.NormalUnitVector(new Vector2(3, 4), false);
            Assert.Equal(0.8f, right.x, 5);
            // (3, 4) has length 5, so the right-hand perpendicular is (4, -3)/5 = (0.8, -0.6).
            Assert.Equal(-0.6f, right.y, 5);
            // Passing false gives the opposite perpendicular, (-0.8, 0.6).
            Assert.Equal(-0.8f, left.x, 5);
            Assert.Equal(0.6f, left.y, 5);
        }

        [Fact]
        public void EllipticCurveRisesToTheVerticalRadiusAtHalfway()
        {
            Assert.Equal(0f, Mattf.EllipticCurve(2f, 3f, 0f), 5);
            // At 0.25, halfway between the start and the peak, 3·√0.75 = 3·√(1 − 0.5²) is the
            // height of a half-ellipse of height 3 at half its half-width from the centre.
            Assert.Equal(3f * Mathf.Sqrt(0.75f), Mattf.EllipticCurve(2f, 3f, 0.25f), 5);
            Assert.Equal(3f, Mattf.EllipticCurve(2f, 3f, 0.5f), 5);
            Assert.Equal(0f, Mattf.EllipticCurve(2f, 3f, 1f), 5);
            // Past 1 the curve stays at 0.
            Assert.Equal(0f, Mattf.EllipticCurve(2f, 3f, 1.5f), 5);
        }
    }
}
