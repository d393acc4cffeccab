/*
 * Eight compass directions plus Empty; implicit values run N=0, E=1, W=2, S=3, through Empty=8.
 */
namespace DataAcces.DAO.Utils
{
     public enum CardinalPoints
     {
        N,
        E,
        W,
        S,
        NE,
        NW,
        SE,
        SW,
        Empty
     }
}
