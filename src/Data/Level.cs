using System.Text.Json;

namespace Data
{
    /// <summary>
    /// One puzzle. Dots are addressed by flat index y * width + x. key, num and levelIndex are set
    /// by Root when the data is loaded.
    /// </summary>
    public class Level
    {
        public string key;
        public int num;
        public int levelIndex;
        public int width;
        public int height;

        /// <summary>
        /// The lines at the start. answerPointArray is parallel to it: path i, point k of the start
        /// ends up at path i, point k of the answer.
        /// </summary>
        public DrawPoint[] startPointArray;
        public DrawPoint[] answerPointArray;

        /// <summary>
        /// The moves, in order, that turn the start into the answer.
        /// </summary>
        public DotHintData[] DothintDataArray;

        public bool canBeReceivedGift;

        public LevelRecord record = new LevelRecord();

        string RecordKey { get { return "record." + key; } }

        public void SaveContext()
        {
            Records.Save(RecordKey, record);
        }

        internal void LoadContext()
        {
            record = Records.Load(RecordKey, new LevelRecord());
        }

        /// <summary>
        /// A deep copy, record included.
        /// </summary>
        public Level Copy()
        {
            return JsonSerializer.Deserialize<Level>(JsonSerializer.Serialize(this, Records.jsonOptions), Records.jsonOptions);
        }
    }

    /// <summary>
    /// A level starts locked; the unlockers and clearing the level before open it.
    /// </summary>
    public class LevelRecord
    {
        public bool isCleared;
        public bool isLocked = true;
        public bool isReceivedGift;
    }

    /// <summary>
    /// A path of flat dot indices in colour value; each neighbouring pair is one line.
    /// </summary>
    public class DrawPoint
    {
        public int value;
        public int[] drawPointArray;
    }

    /// <summary>
    /// Move the dot at scrDotIndex, with its lines, onto the free dot dstDotIndex.
    /// </summary>
    public class DotHintData
    {
        public int scrDotIndex;
        public int dstDotIndex;
    }

    /// <summary>
    /// A hint arrow from between srcDotIndex1 and srcDotIndex2 to dstDotIndex.
    /// </summary>
    public class HintData
    {
        public int srcDotIndex1;
        public int srcDotIndex2;
        public int dstDotIndex;
    }
}
