/*
 * Card deck with a master list and a draw pile: Reset refills the draw pile from the master list,
 * and Draw removes a randomly chosen card from the pile, optionally refilling it when it runs out.
 * The cards are never reordered. Instead, the deck keeps one pre-chosen random index into the
 * pile, so Peek shows the card the next Draw will take, and Shuffle just picks a new index.
 */
using System;
using System.Collections.Generic;

namespace MITETOR.Collections
{
    public class Deck<TCard> : IDeck<TCard>
    {
        #region Member Variables
        /// <summary>
        /// Draw pile holding the cards still available to draw; duplicates are allowed.
        /// </summary>
        protected List<TCard> shallowList;
        /// <summary>
        /// Master list that Reset copies into the draw pile; drawing never changes it.
        /// </summary>
        protected List<TCard> deepList;
        protected Random rng;
        /// <summary>
        /// Position in the draw pile of the next card; -1 or any out-of-range value makes Draw and
        /// Peek pick a fresh random index first.
        /// </summary>
        protected int nextIndex;
        #endregion

        #region Constructors
        public Deck()
        {
            this.shallowList = new List<TCard>();
            this.deepList = new List<TCard>();
            this.rng = new Random();
            this.nextIndex = -1;
        }
        #endregion

        #region Properties

        public virtual TCard[] shallowArray
        {
            get { return this.shallowList.ToArray(); }
        }

        public virtual int shallowCount
        {
            get { return this.shallowList.Count; }
        }

        public virtual TCard[] deepArray
        {
            get { return this.deepList.ToArray(); }
        }

        public virtual int deepCount
        {
            get { return this.deepList.Count; }
        }

        public virtual bool isEmpty
        {
            get { return this.shallowCount < 1; }
        } 
        #endregion

        #region Public Methods
        /// <summary>
        /// Example: pile [A,B,C] with nextIndex 1 returns B, leaves [A,C], and picks the next index
        /// from 0 or 1. An empty pile returns default(TCard) unless resetWhenEmpty refills it from
        /// a non-empty master list.
        /// </summary>
        public virtual TCard Draw(bool resetWhenEmpty)
        {
			if (shallowCount < 1 && resetWhenEmpty) this.Reset();

            if (this.shallowCount > 0)  // If deck is not empty
            {
                if (this.nextIndex >= this.shallowCount || this.nextIndex < 0)
                    this.nextIndex = this.rng.Next(this.shallowCount);

				TCard result = this.shallowList[this.nextIndex];		// get shallow list card result
                shallowList.RemoveAt(this.nextIndex);
                // On an emptied pile Next(0) returns 0; the count checks in Draw and Peek keep
                // that index from being read.
                this.nextIndex = this.rng.Next(this.shallowCount);      // Decide next index after card has been drawn
				// Refilling right after the last card is drawn keeps isEmpty false between draws
				// when resetWhenEmpty is set.
				if (shallowCount < 1 && resetWhenEmpty) this.Reset();
                return result;
            }

            // If target deck is empty.
			return default(TCard);
        }

        public virtual TCard Peek()
        {
            if (this.shallowCount > 0)  // If deck is not empty
            {

                if (this.nextIndex >= this.shallowCount || this.nextIndex < 0)
                    this.nextIndex = this.rng.Next(this.shallowCount);

                return this.shallowList[this.nextIndex];
            }

            // If target deck is empty.
            return default(TCard);
        }

        public virtual void Shuffle()
        {
            this.nextIndex = this.rng.Next(this.shallowCount);
        }

        public virtual void Reset()
        {
            this.shallowList.Clear();

            foreach (TCard card in deepList)
                this.shallowList.Add(card);

            this.Shuffle();
        }

        public virtual void Clear()
        {
            this.shallowList.Clear();
            this.deepList.Clear();
        }

        /// <summary>
        /// Adds amount copies of the same card; a zero or negative amount adds nothing.
        /// </summary>
        public virtual void ShallowAdd(TCard card, int amount = 1, bool shuffle = true)
        {
            for (int i = 0; i < amount; i++)
            {
                this.shallowList.Add(card);
            }
            if (shuffle) this.Shuffle();
        }

        /// <summary>
        /// Removes only the first equal card, and nothing when no card matches.
        /// </summary>
        public virtual void ShallowRemove(TCard card, bool shuffle = true)
        {
            this.shallowList.Remove(card);
            if (shuffle) this.Shuffle();
        }

        /// <summary>
        /// With reset set, the draw pile is rebuilt from the master list, discarding the drawn
        /// state and any cards that were added only to the pile.
        /// </summary>
        public virtual void DeepAdd(TCard card, int amount = 1, bool reset = true)
        {
            for (int i = 0; i < amount; i++)
            {
                this.deepList.Add(card);
            }

            if (reset) this.Reset();
        }

        public virtual void DeepRemove(TCard card, bool reset = true)
        {
            this.deepList.Remove(card);
            if (reset) this.Reset();
        } 
        #endregion
    }
}
