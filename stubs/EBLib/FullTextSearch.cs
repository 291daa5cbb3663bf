// Part of the stand-in for the external EBLib library (see Module1.cs): the object behind each
// CEBFTS, which builds and removes a dictionary's full-text index.
namespace EBLib
{
    public class FullTextSearch
    {
        public volatile int Percent;
        public volatile bool Aborted;
    }
}
