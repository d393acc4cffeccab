/*
 * Keeps a latitude/longitude box as two corner points: the north-east corner holds the largest
 * latitude and longitude seen, and the south-west corner holds the smallest. Extend grows the box
 * by one point or by another box at a time. The containment and intersection tests read the edges
 * through North, South, East and West, and build the other two corners with NorthWest and
 * SouthEast. Corners are compared as plain numbers, so the box follows the numeric order of the
 * coordinates.
 */
namespace DataAcces.Entidades.Mapa
{
    public class GBounds
    {
        private GLatLng fNorthEast;

        private GLatLng fSouthWest;

        public GLatLng NorthEast
        {
            get
            {
                return fNorthEast;
            }
        }

        public GLatLng SouthWest
        {
            get
            {
                return fSouthWest;
            }
        }

        public GBounds()
        {
        }

        public GBounds( GBounds Bounds )
        {
            fSouthWest = Bounds.SouthWest;
            fNorthEast = Bounds.NorthEast;
        }

        public GBounds( GLatLng SW, GLatLng NE )
        {
            fSouthWest = SW;
            fNorthEast = NE;
        }

        public GBounds( string Pontos )
        {
        }

        public void Extend( double Lat, double Lng )
        {
            GLatLng p = new GLatLng();
            p.Lat = Lat;
            p.Lng = Lng;
            Extend( p );
        }

        /// <summary>
        /// The box counts as unset while both stored latitudes are exactly 0; the first point then
        /// becomes both corners. After that, each coordinate only moves a corner outward. Example:
        /// a box with south -23.6 and north -23.5, extended by latitude -23.7, sets the south-west
        /// latitude to -23.7 and leaves north unchanged.
        /// </summary>
        public void Extend( GLatLng Point )
        {
            if ( fNorthEast.Lat == 0d && fSouthWest.Lat == 0d )
            {
                fNorthEast = Point;
                fSouthWest = Point;
            }
            else
            {
                if ( Point.Lat > fNorthEast.Lat )
                {
                    fNorthEast.Lat = Point.Lat;
                }

                if ( Point.Lat < fSouthWest.Lat )
                {
                    fSouthWest.Lat = Point.Lat;
                }

                if ( Point.Lng > fNorthEast.Lng )
                {
                    fNorthEast.Lng = Point.Lng;
                }

                if ( Point.Lng < fSouthWest.Lng )
                {
                    fSouthWest.Lng = Point.Lng;
                }

                if ( Point.Lng < fSouthWest.Lng )
                {
                    fSouthWest.Lng = Point.Lng;
                }
            }
        }

        /// <summary>
        /// Uses IsEmpty, not the zero-latitude test of the point overload, to decide whether to
        /// take the other box's corners outright. Otherwise each edge moves to the further of the
        /// two boxes' edges.
        /// </summary>
        public void Extend( GBounds Bounds )
        {
            if ( IsEmpty() )
            {
                fNorthEast = Bounds.NorthEast;
                fSouthWest = Bounds.SouthWest;
            }
            else
            {
                if ( Bounds.NorthEast.Lat > fNorthEast.Lat )
                {
                    fNorthEast.Lat = Bounds.NorthEast.Lat;
                }

                if ( Bounds.SouthWest.Lat < fSouthWest.Lat )
                {
                    fSouthWest.Lat = Bounds.SouthWest.Lat;
                }

                if ( Bounds.NorthEast.Lng > fNorthEast.Lng )
                {
                    fNorthEast.Lng = Bounds.NorthEast.Lng;
                }

                if ( Bounds.SouthWest.Lng < fSouthWest.Lng )
                {
                    fSouthWest.Lng = Bounds.SouthWest.Lng;
                }
            }
        }

        public string toJSON()
        {
            string r = "";

            return r;
        }

        /// <summary>
        /// Arithmetic midpoint of the two corners: NE (-23.5, -46.6) and SW (-23.6, -46.7) give
        /// (-23.55, -46.65).
        /// </summary>
        public GLatLng Centro()
        {
            GLatLng p = new GLatLng();
            p.Lat = ( fNorthEast.Lat + fSouthWest.Lat ) / 2;
            p.Lng = ( fNorthEast.Lng + fSouthWest.Lng ) / 2;
            return p;
        }

        /// <summary>
        /// Inclusive on all four edges, so a point lying exactly on a border counts as inside.
        /// </summary>
        public bool Contem( GLatLng Point )
        {
            return Point.Lat <= North() && Point.Lng <= East() && Point.Lat >= South() && Point.Lng >= West();
        }

        /// <summary>
        /// True only when all four corners of the other box fall inside this one, which for such
        /// boxes means full containment.
        /// </summary>
        public bool ContemBounds( GBounds Bounds )
        {
            return Contem( Bounds.NorthEast ) && Contem( Bounds.NorthWest() ) && Contem( Bounds.SouthWest ) && Contem( Bounds.SouthEast() );
        }

        /// <summary>
        /// Any corner of either box lying inside the other means overlap. With no corner contained,
        /// the boxes can still cross like a plus sign: one spans the other's whole latitude range
        /// while being narrower in longitude, or the reverse. The two alternatives below test those
        /// two cases.
        /// </summary>
        public bool Intersects( GBounds Bounds )
        {
            bool r;
            if ( !Contem( Bounds.NorthEast ) && !Contem( Bounds.NorthWest() ) && !Contem( Bounds.SouthWest ) && !Contem( Bounds.SouthEast() ) &&
                 !Bounds.Contem( NorthEast ) && !Bounds.Contem( NorthWest() ) && !Bounds.Contem( SouthWest ) && !Bounds.Contem( SouthEast() ) )
            {
                r = ( Bounds.North() <= North() && Bounds.South() >= South() && Bounds.East() >= East() && Bounds.West() <= West() ) ||
                     ( Bounds.North() >= North() && Bounds.South() <= South() && Bounds.East() <= East() && Bounds.West() >= West() );
            }
            else
            {
                r = true;
            }

            return r;
        }

        public GLatLng NorthWest()
        {
            GLatLng p = new GLatLng();
            p.Lat = fNorthEast.Lat;
            p.Lng = fSouthWest.Lng;
            return p;
        }

        public GLatLng SouthEast()
        {
            GLatLng p = new GLatLng();
            p.Lat = fSouthWest.Lat;
            p.Lng = fNorthEast.Lng;
            return p;
        }

        public double North()
        {
            return fNorthEast.Lat;
        }

        public double South()
        {
            return fSouthWest.Lat;
        }

        public double East()
        {
            return fNorthEast.Lng;
        }

        public double West()
        {
            return fSouthWest.Lng;
        }

        public bool IsEmpty()
        {
            return Utils.GLatLngIsNull( fNorthEast ) && Utils.GLatLngIsNull( fSouthWest );
        }
    }
}
