namespace Mimenia.SDK.Road
{
    /// <summary>
    /// The town's footpath: laid and paid for like the road, but apart from it, and no car drives on it.
    /// </summary>
    public class Path : TheRoad
    {
        public new static Path Instance { get; set; }

        protected override void Awake()
        {
            Instance = this;
        }
    }
}
