namespace BrimeVik
{
    /// <summary>
    /// One zone of a Duval pentagon, kept as a polygon of Corners vertices whose X and Y
    /// coordinates share an index.
    /// </summary>
    public class DuvalPentagonZone
    {
        /// <summary>
        /// Arrays are stored as given; FindCentroid reads Corners entries from each, so both must
        /// hold at least that many values.
        /// </summary>
        public DuvalPentagonZone(DuvalTriangleZone name, int corners, double[] x, double[] y)
        {
            this.Name = name;
            this.Corners = corners;
            this.CoordinateX = x;
            this.CoordinateY = y;
        }
        /// <summary>
        /// Nombre de la zona del triángulo 
        /// </summary>
        public DuvalTriangleZone Name { get; private set; }
        /// <summary>
        /// Numero de equinas del poligono "Pentágono"
        /// </summary>
        public int Corners { get; private set; }
        /// <summary>
        /// Coordenadas del eje Y de las esquinas del Pentágono
        /// </summary>
        public double[] CoordinateY { get; private set; }
        /// <summary>
        /// Coordenadas del eje X de las esquinas del Pentágono
        /// </summary>
        public double[] CoordinateX { get; private set; }
    }
}
