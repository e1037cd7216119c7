/*
 * Declares a generic deck contract with two card collections, shallow and deep, each exposed as an
 * array and a count, plus drawing, peeking, shuffling, resetting, clearing and add or remove
 * operations on either collection.
 */
using UnityEngine;

namespace MITETOR.Collections
{
    public interface IDeck<TCard>
    {
        TCard[] shallowArray { get; }
        int shallowCount { get; }
        TCard[] deepArray { get; }
        int deepCount { get; }
        bool isEmpty { get; }

        TCard Draw(bool resetWhenEmpty);
        TCard Peek();
        void Shuffle();

        void Reset();
        void Clear();
        void ShallowAdd(TCard card, int amount, bool shuffle);
        void ShallowRemove(TCard card, bool shuffle);
        void DeepAdd(TCard card, int amount, bool reset);
        void DeepRemove(TCard card, bool reset);
    }
}
