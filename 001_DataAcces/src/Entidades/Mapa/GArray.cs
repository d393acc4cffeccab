/*
 * Fixed-size integer array behind an indexer; the parameterless constructor allocates 10000 slots,
 * and any index outside the size throws IndexOutOfRangeException.
 */
namespace DataAcces.Entidades.Mapa
{
    public class GArray
    {
        int[] Values;
        public int this[int index]
        {
            get
            {
                return Values[index];
            }
            set
            {
                Values[index] = value;
            }
        }

        public GArray()
            : this(10000)
        {

        }

        public GArray(int size)
        {
            Values = new int[size];
        }
    }
}
