using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// A way to return a random item from a collection such that the overall randomness is controlled.
/// 
/// The goal of this is to combine randomness (increases unpredictability)
/// with controlled randomness (increases player satisfaction).
/// 
/// Like a Tetris algorithm, but with item returns instead of piece selection.
/// </summary>

public class Rig<T>
{
    public const int DefaultLogLength = 1000;

    /// <summary>
    /// Amount of unique items in this.indexedValues.
    /// </summary>
    private int rigLength;

    #region Access members for value retrieval
    private int logIndex;   // Points to the next index of this.log to be modified.
    private int[] log;  // Log of consecutive random values producedby this class.
    private int logSize;  /* Size of the log, as opposed to the length of the log (which accommodates empty log elements). */
    private Dictionary<int, int> logContents = new Dictionary<int, int>();  // Log of the amount of each indexed item returned previously.
    private List<RigElement> data = new List<RigElement>();  // Items stored in this Rig, in no particular order.
    #endregion

    private List<T> indexedValues = new List<T>();
    private List<int> initSizes = new List<int>();
    private List<int> maxSizes = new List<int>();
    private List<float> composition = new List<float>();

    private float tolerance;

    /// <summary>
    /// Create a storage to retrieve items randomly while ensuring randomness over the recent past.
    /// </summary>
    public Rig()
    {
        tolerance = float.Epsilon;

        rigLength = 0;

        logIndex = 0;
        log = new int[DefaultLogLength];
        for (int i = 0; i < DefaultLogLength; i++)
            log[i] = -1;
    }

    /// <summary>
    /// Create a storage to retrieve items randomly while ensuring randomness over the recent past.
    /// </summary>
    /// <param name="logLength">Maximum amount of items the log will store before the log rolls and overwrites existing values in a circular buffer-like fashion.</param>
    public Rig(int logLength)
    {
        tolerance = float.Epsilon;

        rigLength = 0;

        logIndex = 0;
        log = new int[logLength];
        for (int i = 0; i < logLength; i++)
            log[i] = -1;
    }

    /// <summary>
    /// Create a storage to retrieve items randomly while ensuring randomness over the recent past.
    /// </summary>
    /// <param name="logLength">Maximum amount of items the log will store before the log rolls and overwrites existing values in a circular buffer-like fashion.</param>
    /// <param name="newTolerance">A float that represents the range that is safe between one value and another when choosing datum.</param>
    public Rig(int logLength, float newTolerance)
    {
        tolerance = newTolerance;

        rigLength = 0;

        logIndex = 0;
        log = new int[logLength];
        for (int i = 0; i < logLength; i++)
            log[i] = -1;
    }

    public int Count
    {
        get
        {
            return data.Count;
        }
    }

    /// <summary>
    /// Calculates the ideal size of the rig in order to ensure full, world-wide randomization over the span of a 'rolling time frame log' (want of a better name).
    /// In a nutshell, the very recent past is modified to be as anti-random as possible.  Beyond that, it becomes as random as purely random.
    /// 
    /// Notice that this should be called in order to accommodate for maximum randomness, not to fit in memory.
    /// As such, this class was designed to avoid certain memory limitations as much as possible.
    /// </summary>
    /// <param name="desiredMinimumRigElementSize">Desired initialSize of rig datums in the rig.</param>
    /// <returns>The size of the rig required to equate full randomness.</returns>
    public static int NoncumulativeStackSize(int desiredMinimumRigElementSize)
    {
        return desiredMinimumRigElementSize * 2 + 1;
    }

    /// <summary>
    /// Cycles through log to log the value of each value.
    /// </summary>
    /// <param name="value">A pointer to the RigElement last returned by this.GetValue().</param>
    private void LogValue(RigElement value)
    {
        if (log[logIndex] != -1)   // If at a valid index, decrease the number of times the indexed value at the log was logged.
            logContents[log[logIndex]]--;
        else
            logSize++;

        log[logIndex] = value.index;    // Store the index of the value returned.
        logContents[log[logIndex]]++;   // Add given value on place of prior value.
        logIndex = (logIndex + 1) % log.Length; // Move the log index one step forward.
    }

    private bool LogEraseLast()
    {
        int index = (logIndex + log.Length - 1) % log.Length;   // Gets prior index between cycles.

        if (log[index] != -1)
        {
            if (logContents[log[index]] > 0)
                logContents[log[index]]--;
            log[index] = -1;

            if (logSize > 0)
                logSize--;
            logIndex = index;
            return true;  // Signifies valid erasure.
        }
        else
            return false;
    }

    private void ResetData()
    {
        ClearLog(false);
        data.Clear();
        for (int i = 0; i < rigLength; i++)
            for (int j = 0; j < initSizes[i]; j++)
                data.Add(new RigElement(indexedValues[i], i));
    }

    private void ResetComposition()
    {
        composition.Clear();
        for (int i = 0; i < initSizes.Count; i++)
            composition.Add(((float)initSizes[i] / (float)data.Count) * 100);
    }

    private int NewDatumIndex(int[] priorities)
    {
        int[] priorityValues = new int[rigLength];
        List<float> logContentsDev = new List<float>();

        for (int i = 0; i < rigLength; i++)
        {
            float cd = 0f;
            if (priorities[i] != -1)
                cd = composition[i] - (((float)logContents[i] / (float)logSize) * 100);
            logContentsDev.Add((cd > float.Epsilon) ? cd : 0);
        }

        int iteration = 0;
        do
        {
            System.Array.Clear(priorityValues, 0, rigLength);
            List<float> temp = new List<float>();
            foreach (float item in logContentsDev)
                temp.Add(item);
            temp.Sort();

            int skip = 0;
            for (int j = temp.Count - 1; j >= 0; j--)
                for (int i = 0; i < rigLength; i++)
                {
                    float val = temp[j] - logContentsDev[i];

                    if (priorities[i] != -1)
                    {
                        if (val >= 0 && tolerance > val && temp[j] != (((j < temp.Count - 1) ? temp[j + 1] : 0)))
                        {
                            priorities[i] = j;
                            priorityValues[j]++;
                        }
                    }
                    else if (j == temp.Count - 1)
                        skip++;
                }

            if (priorityValues[rigLength - 1] == rigLength - skip)
                if (iteration < 1)
                {
                    for (int i = 0; i < logContentsDev.Count; i++)
                        logContentsDev[i] = composition[i];
                }
                else
                    break;
            iteration++;
        } while (iteration < 2);

        int[] sizes = GetSizes();
        float sum = 0f;
        float border = 100f;
        float remainder = 100f;
        for (int i = rigLength - 1; i >= 0; i--)
        {
            for (int j = 0; j < rigLength; j++)
                if (priorities[j] == i)
                {
                    logContentsDev[j] = remainder / (priorityValues[i] > 0 ? priorityValues[i] : 1);
                    logContentsDev[j] *= (initSizes[j] / (sizes[j] > 0 ? sizes[j] : 1f));
                    sum += logContentsDev[j];
                }
            if (border > sum)
                remainder = border - sum;
            else
                break;
        }

        float choice = UnityEngine.Random.Range(3e-45f, sum - float.Epsilon);

        int result = 0;
        for (; result < rigLength; result++)
        {
            choice -= logContentsDev[result];
            if (choice < float.Epsilon)
                break;
        }

        return result;
    }

    /// <summary>
    /// Prints all current datums stored in this.
    /// </summary>
    public void Print()
    {
        string output = "Rig contents: ";
        foreach (RigElement i in data)
            output += i.value.ToString() + " ";
        Debug.Log(output);
    }

    /// <summary>
    /// Arranges the current deck in the forme of the rigs.
    /// </summary>
    public void Sort()
    {
        int[] sizes = GetSizes();
        data.Clear();
        for (int i = 0; i < rigLength; i++)
            for (int j = 0; j < sizes[i]; j++)
                data.Add(new RigElement(indexedValues[i],i));
    }

    /// <summary>
    /// Prints all per-recent values.
    /// </summary>
    public void PrintLog()
    {
        string output = "Raw log: ";
        foreach (int i in log)
            output += i.ToString() + " ";
        Debug.Log(output);

        int sum = 0;
        output = "Raw log contents: ";
        for (int i = 0; i < logContents.Count; i++)
        {
            int tmp = logContents[i];
            sum += tmp;
            output += tmp.ToString() + " ";
        }
        Debug.Log(output);

        output = "Percent log contents: ";
        for (int i = 0; i < logContents.Count; i++)
            output += (100 * ((float)logContents[i] / (float)sum)).ToString() + "  ";
        Debug.Log(output);
    }

    /// <summary>
    /// Return the index of a given value, if said value exists at all.
    /// </summary>
    /// <param name="value">The value to be queried on this rig.</param>
    /// <returns>The index of the value, if it exists.  Otherwise, returns -1.</returns>
    public int IndexOf(T value)
    {
        return indexedValues.IndexOf(value);
    }

    /// <summary>
    /// Resets this.rigSizes back to initial for all RigElements.
    /// Also stores a new set of values to return in no particular order.
    /// </summary>
    public void Reset()
    {
        ResetData();
    }


    /// <summary>
    /// Returns the sizes the stacks of each indexed RigElement.
    /// </summary>
    public int[] GetSizes()
    {
        int[] sizes = new int[rigLength];

        foreach (RigElement element in data)
            sizes[element.index]++;

        return sizes;
    }

    /// <summary>
    /// Returns a percentage of the amount of occurences of a RigElement.
    /// </summary>
    public float[] GetComposition()
    {
        int[] sizes = GetSizes();
        float[] percentages = new float[rigLength];

        for (int i = 0; i < percentages.Length; i++)
            percentages[i] = ((float)sizes[i] / (float)data.Count) * 100;

        return percentages;
    }

    /// <summary>
    /// Retrieves a RigElement while ensuring randomness over the recent past.
    /// </summary>
    /// <returns>T</returns>
    public T GetValue()
    {
        if (rigLength > 1)
        {
            int split = UnityEngine.Random.Range(0, data.Count);
            RigElement value = new RigElement(data[split].value, data[split].index);
            T val = value.value;

            LogValue(value);

            int[] priorities = new int[rigLength];   // Decrease likelihood of selecting this.value.
            priorities[value.index] = -1;

            int[] sizes = GetSizes();
            int index = value.index;
            int iterations = 1 + ((sizes[index] > maxSizes[index]) ? sizes[index] - maxSizes[index] : 0);

            do
            {
                int datumIndex = NewDatumIndex(priorities);
                data[split].index = datumIndex;
                data[split].value = indexedValues[datumIndex];

                if (GetSizes()[index] > 0)
                    for (int i = 0; i < data.Count; i++)
                        if (data[i].index == index)
                            split = i;

                iterations--;
            } while (iterations > 0);

            return val;
        }
        else if (data.Count == 1)
            return data[0].value;

        return default(T);
    }

    /// <summary>
    /// Retrieves a RigElement while ensuring randomness over the recent past, with the possibility to withhold RigElements of a given index except for the last one.
    /// </summary>
    /// <param name="withholdIndex">RigElement index to withhold.</param>
    public T GetValue(int withholdIndex)
    {
        if (rigLength > 1)
        {
            int split = UnityEngine.Random.Range(0, data.Count);
            RigElement value = new RigElement(data[split].value, data[split].index);

            LogValue(value);

            int[] priorities = new int[rigLength];   // Decrease likelihood of selecting this.value.
            for (int i = 0; i < priorities.Length; i++)
                priorities[i] = 0;
            priorities[withholdIndex] = -1;
            if (rigLength > 2 || withholdIndex == value.index)
                priorities[value.index] = -1;

            int[] sizes = GetSizes();
            int index = value.index;
            int iterations = 1 + ((sizes[index] > maxSizes[index]) ? sizes[index] - maxSizes[index] : 0);

            do
            {
                int datumIndex = NewDatumIndex(priorities);
                data[split].index = datumIndex;
                data[split].value = indexedValues[datumIndex];

                if (GetSizes()[index] > 0)
                    for (int i = 0; i < data.Count; i++)
                        if (data[i].index == index)
                            split = i;

                iterations--;
            } while (iterations > 0);

            T val = value.value;

            if (value.index == withholdIndex)
            {
                while (value.index == withholdIndex)
                    value = data[UnityEngine.Random.Range(0, data.Count)];
                val = value.value;
                LogEraseLast();
                LogValue(value);
            }

            return val;
        }
        else if (data.Count == 1)
            return data[0].value;

        return default(T);
    }

    /// <summary>
    /// Retrieves a RigElement while ensuring randomness over the recent past, with the possibility to withhold RigElements of given indexes except for the last one.
    /// </summary>
    /// <param name="withholdIndexes">RigElement indexes to withhold.</param>
    public T GetValue(int[] withholdIndexes)
    {
        if (rigLength > 1)
        {
            int split = UnityEngine.Random.Range(0, data.Count);
            RigElement value = new RigElement(data[split].value, data[split].index);
            T val = value.value;

            LogValue(value);

            int[] priorities = new int[rigLength];   // Decrease likelihood of selecting this.value.
            for (int i = 0; i < priorities.Length; i++)
                priorities[i] = 0;
            if (0 < withholdIndexes.Length && withholdIndexes.Length < rigLength)
            {
                foreach (int withholdIndex in withholdIndexes)
                    priorities[withholdIndex] = -1;
                if (withholdIndexes.Length < rigLength - 1)
                    priorities[value.index] = -1;
            }

            int[] sizes = GetSizes();
            int index = value.index;
            int iterations = 1 + ((sizes[index] > maxSizes[index]) ? sizes[index] - maxSizes[index] : 0);

            do
            {
                int datumIndex = NewDatumIndex(priorities);
                data[split].index = datumIndex;
                data[split].value = indexedValues[datumIndex];

                if (GetSizes()[index] > 0)
                    for (int i = 0; i < data.Count; i++)
                        if (data[i].index == index)
                            split = i;

                iterations--;
            } while (iterations > 0);

            bool withholdLoopExit = data.Any(d => !withholdIndexes.Contains(d.index));
            while (withholdLoopExit)
            {
                withholdLoopExit = false;
                foreach (int withholdIndex in withholdIndexes)
                    withholdLoopExit = withholdLoopExit || (value.index == withholdIndex);
                if (withholdLoopExit)
                {
                    value = data[UnityEngine.Random.Range(0, data.Count)];
                    LogEraseLast();
                    LogValue(value);
                    val = value.value;
                }
            }

            return val;
        }
        else if (data.Count == 1)
            return data[0].value;

        return default(T);
    }

    /// <summary>
    /// Retrieves a RigElement while ensuring randomness over the recent past, with the possibility to withhold RigElements of given indexes except for the last one.
    /// </summary>
    /// <param name="withholdIndexes">RigElement indexes to withhold.</param>
    public T GetValue(List<int> withholdIndexes)
    {
        if (rigLength > 1)
        {
            int split = UnityEngine.Random.Range(0, data.Count);
            RigElement value = new RigElement(data[split].value, data[split].index);
            T val = value.value;

            LogValue(value);

            int[] priorities = new int[rigLength];   // Decrease likelihood of selecting this.value.
            for (int i = 0; i < priorities.Length; i++)
                priorities[i] = 0;
            if (0 < withholdIndexes.Count && withholdIndexes.Count < rigLength)
            {
                foreach (int withholdIndex in withholdIndexes)
                    priorities[withholdIndex] = -1;
                if (withholdIndexes.Count < rigLength - 1)
                    priorities[value.index] = -1;
            }

            int[] sizes = GetSizes();
            int index = value.index;
            int iterations = 1 + ((sizes[index] > maxSizes[index]) ? sizes[index] - maxSizes[index] : 0);

            do
            {
                int datumIndex = NewDatumIndex(priorities);
                data[split].index = datumIndex;
                data[split].value = indexedValues[datumIndex];

                if (GetSizes()[index] > 0)
                    for (int i = 0; i < data.Count; i++)
                        if (data[i].index == index)
                            split = i;

                iterations--;
            } while (iterations > 0);

            bool withholdLoopExit = data.Any(d => !withholdIndexes.Contains(d.index));
            while (withholdLoopExit)
            {
                withholdLoopExit = false;
                foreach (int withholdIndex in withholdIndexes)
                    withholdLoopExit = withholdLoopExit || (value.index == withholdIndex);
                if (withholdLoopExit)
                {
                    value = data[UnityEngine.Random.Range(0, data.Count)];
                    LogEraseLast();
                    LogValue(value);
                    val = value.value;
                }
            }

            return val;
        }
        else if (data.Count == 1)
            return data[0].value;

        return default(T);
    }

    /// <summary>
    /// Adds the data of a given item to the rig.  If item already exists, adds the amount of the indexed item only when cumulative is set to true.
    /// This function does effectively nothing under the following conditions: size is less than or equal to zero.
    /// </summary>
    /// <param name="value">Item to add to the pool of data.</param>
    /// <param name="size">Initial size of the indexed item; it is also the maximum size of the same item.</param>
    /// <param name="cumulative">If item already exists within a rig datum, adds the indicated size to the initial number of items in the rig datum.</param>
    /// <returns>False when size is less than or equal to zero.</returns>
    public bool Add(T value, int size = 1, bool cumulative = true)
    {
        if (size > 0)
        {
            if (cumulative && indexedValues.Contains(value))
            {
                int temp = indexedValues.IndexOf(value);
                initSizes[temp] += size;
                maxSizes[temp] += size;
                for (int i = 0; i < size; i++)
                    data.Add(new RigElement(value, temp));

                ResetData();    // Causes data to be reset from this.rigSizes.
                ResetComposition();

                return true;
            }
            else
            {
                ResetData();
                for (int i = 0; i < size; i++)
                    data.Add(new RigElement(value, rigLength));
                if (!logContents.ContainsKey(rigLength))
                    logContents.Add(rigLength, 0);
                else
                    logContents[rigLength] = 0;
                indexedValues.Add(value);
                initSizes.Add(size);
                maxSizes.Add(size);
                ResetComposition();
                rigLength++;

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the data of a given item to the rig.  If item already exists, adds the amount of the indexed item only when cumulative is set to true.
    /// This function does effectively nothing under the following conditions: size is less than or equal to zero.
    /// </summary>
    /// <param name="value">Item to add to the pool of data.</param>
    /// <param name="initialSize">The amount of copies that this.GetValue() will return in the first place.</param>
    /// <param name="maxSize">The amount of copies that are stored per se.</param>
    /// <param name="cumulative">If item already exists within a rig datum, adds the indicated size to the initial number of items in the rig datum.</param>
    /// <returns>False when initialSize is less than or equal to zero.</returns>
    public bool Add(T value, int initialSize, int maxSize, bool cumulative = true)
    {
        if (initialSize > 0)
        {
            if (cumulative && indexedValues.Contains(value))
            {
                int temp = indexedValues.IndexOf(value);
                initSizes[temp] += initialSize;
                maxSizes[temp] += maxSize;
                for (int i = 0; i < initialSize; i++)
                    data.Add(new RigElement(value, temp));

                ResetData();    // Causes data to be reset from this.rigSizes.
                ResetComposition();

                return true;
            }
            else
            {
                ResetData();
                for (int i = 0; i < initialSize; i++)
                    data.Add(new RigElement(value, rigLength));
                if (!logContents.ContainsKey(rigLength))
                    logContents.Add(rigLength, 0);
                else
                    logContents[rigLength] = 0;
                indexedValues.Add(value);
                initSizes.Add(initialSize);
                maxSizes.Add(maxSize);
                ResetComposition();
                rigLength++;

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes the indexed item, if it exists.
    /// </summary>
    /// <param name="index">Item index to remove.</param>
    public bool Remove(int index)
    {
        if (-1 < index && index < indexedValues.Count)
        {
            ResetData();
            for (int i = 0; i < data.Count;)
                if (data[i].index == index)
                    data.RemoveAt(i);
                else
                    i++;
            for (int i = 0; i < data.Count; i++)
                if (data[i].index > index)
                    data[i].index--;

            rigLength--;
            logContents.Remove(rigLength);
            indexedValues.RemoveAt(index);
            initSizes.RemoveAt(index);
            maxSizes.RemoveAt(index);
            ResetComposition();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Erases the last logged value.
    /// </summary>
    public bool EraseLastValue()
    {
        return LogEraseLast();
    }

    /// <summary>
    /// Returns whether a value exists in the rig.
    /// </summary>
    /// <param name="value">Value to search in rig.</param>
    /// <returns>True when value is contained in the rig.  False otherwise.</returns>
    public bool Contains(T value)
    {
        return indexedValues.Contains(value);
    }

    /// <summary>
    /// Resets this.log.
    /// </summary>
    /// <param name="clearLogContents">True to clear this.contents as well, false to just set the values to 0 without removing any indexes.</param>
    public void ClearLog(bool clearLogContents)
    {
        for (int i = 0; i < log.Length; i++)
            log[i] = -1;

        if (clearLogContents)
            logContents.Clear();
        else
            for (int i = 0; i < logContents.Count; i++)
                logContents[i] = 0;

        logIndex = 0;
        logSize = 0;
    }

    public void Clear()
    {
        rigLength = 0;

        ClearLog(true);

        data.Clear();
        indexedValues.Clear();
        initSizes.Clear();
        maxSizes.Clear();
        composition.Clear();
    }

    public class RigElement
    {
        public T value;
        public int index;
        public RigElement(T value, int index)
        {
            this.value = value;
            this.index = index;
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            RigElement rigElement = obj as RigElement;
            if (rigElement == null)
                return false;

            return this.value.Equals(rigElement.value) && (this.index == rigElement.index);
        }
        public bool Equals(RigElement rigElement)
        {
            if (rigElement == null)
                return false;
            
            return this.value.Equals(rigElement.value) && (this.index == rigElement.index);
        }
        public override int GetHashCode()
        {
            return value.GetHashCode() ^ index;
        }
        public bool Contains(T value)
        {
            return this.value.Equals(value);
        }
    }
}
