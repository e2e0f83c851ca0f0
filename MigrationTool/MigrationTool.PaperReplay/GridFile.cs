/*
 * Reads a big-endian binary grid file into a GridFile: a fixed header with page address, page and
 * cell sizes and a creation time, followed by one 32-bit time per grid cell. GridFileParser fills
 * the object field by field. GridFile then looks up the time for a page point and marks the cells
 * around a point as cleared, so each cell's time is used only once. Any read or format failure
 * yields null rather than an exception.
 */
using System;
using System.IO;
using System.Drawing;
using com.Quabenor.Desktop.Plugins.PenPlugins;

namespace MigrationTool.PaperReplay
{
    public class GridFileParser
    {
        public GridFile ReadGridFile(string filename)
        {
            // A missing file returns null before any stream is opened.
            if (!File.Exists(filename))
            {
                return null;
            }
            // The finally block closes the reader and the stream on every path after this point,
            // including the failure return.
            FileStream input = new FileStream(filename, FileMode.Open);
            EndianFileReader reader = new EndianFileReader(input);
            reader.EndianMode = EndianMode.BigEndian;
            GridFile gridfile = null;
            try
            {
                gridfile = new GridFile();
                gridfile.HeaderMagic = reader.ReadUInt16();
                // A file whose leading 16-bit value is not this magic is rejected; the throw is
                // caught below and the method returns null.
                if (gridfile.HeaderMagic != 0xCE11)
                    throw new System.Exception("Invalid magic number " + gridfile.HeaderMagic + " in header of grid file: " + filename);
 
                gridfile.HeaderVersion = reader.ReadByte();
                gridfile.HeaderFlags = reader.ReadByte();
                gridfile.PageAddress = reader.ReadUInt64();
    
                gridfile.PageWidth = reader.ReadInt32();
                gridfile.Pageheight = reader.ReadInt32();
                gridfile.CellWidth = reader.ReadInt16();
                gridfile.CellHeight = reader.ReadInt16();
    
                // Negative sizes are rejected here, but a size of zero passes and makes the row or
                // column division below throw, which also ends in null.
                if (gridfile.PageWidth < 0 || gridfile.Pageheight < 0 || gridfile.CellWidth < 0 || gridfile.CellHeight < 0)
                {
                    throw new Exception(string.Format("[LSPageOverlay.Initialize] Invalid dimension specified: (W={0:d} H={1:d}, CW={2:d} CH={3:d} )", gridfile.PageWidth, gridfile.Pageheight, gridfile.CellWidth, gridfile.CellHeight));
                }
                
                gridfile.CreationTime = reader.ReadInt64();
                gridfile.CellTimeBase = reader.ReadInt16();
    
                // Rows and columns round up so a partial cell at the page edge still gets a slot;
                // a height of 1000 with cells of 64 gives (1000+63)/64 = 16 rows.
                gridfile.Rows = (gridfile.Pageheight + gridfile.CellHeight - 1) / gridfile.CellHeight;
                gridfile.Columns = (gridfile.PageWidth + gridfile.CellWidth - 1) / gridfile.CellWidth;
                gridfile.Times = new int[gridfile.Rows,gridfile.Columns];
                // Cell times follow the header row by row, each row holding Columns values.
                for (int r = 0; r < gridfile.Rows; r++)
                {
                    for (int c = 0; c < gridfile.Columns; c++)
                    {
                        gridfile.Times[r,c] = reader.ReadInt32();
                    }
                }

            }
            catch (Exception e)
            {
                // The error is only written to the console; the caller sees just null.
                System.Console.Write(e.ToString());
                return null;
            }
            finally
            {
                reader.Close();
                input.Close();
            }
            return gridfile;
        }
    }

    public class GridFile
    {
        private UInt16 _headerMagic;
        private Byte _headerVersion;
        private Byte _headerFlags;
        private int _pageHeight;
        private int _pageWidth;
        private Int16 _cellHeight;
        private Int16 _cellWidth;
        private Int64 _CreationTime;
        private Int16 _cellTimeBase;
        private int _rows;
        private int _columns;
        private int[,] _times;
        private UInt64 _pageAddress;

        public int GetGridTime(Point p)
        {
            // Maps a page point to its cell by integer division by the cell size; a point beyond
            // the grid throws an index exception.
            return _times[p.Y / _cellHeight, p.X / _cellWidth];
        }

        /// <summary>
        /// Fraction of a cell by which ClearGridTime shifts a point in each direction, so cells the
        /// point lies close to are cleared along with its own.
        /// </summary>
        private static double CELL_HALO = 0.2;
        /// <summary>
        /// UNWRITTEN_GRID is the lowest int and CLEARED_GRID the next one up, so every real cell
        /// time compares greater than both.
        /// </summary>
        public static int UNWRITTEN_GRID = unchecked((int)0x80000000);
        public static int CLEARED_GRID = unchecked((int)0x80000001);
        public static int CELL_MS_MULTIPLIER = 100;

        private void ClearCell(double x, double y)
        {
            // Only upper bounds are checked: the halo reaches at most 0.2 cell below zero, and the
            // int cast truncates -0.2 to 0.
            if ((int)y >= _times.GetLength(0) || (int)x >= _times.GetLength(1))
            {
                return;
            }
            // Only times above CLEARED_GRID are overwritten, so an unwritten cell keeps
            // UNWRITTEN_GRID.
            if (_times[(int)y, (int)x] > CLEARED_GRID)
            {
                _times[(int) y, (int) x] = CLEARED_GRID;
            }

        }
        public void ClearGridTime(Point p)
        {
            // Works in fractional cell units; with a cell width of 10 and X = 19, c is 1.9 and c +
            // 0.2 = 2.1 also clears column 2, while X = 15 touches only column 1.
            double c = p.X / (double)_cellWidth;
            double r = p.Y / (double)_cellHeight;

            ClearCell(c - CELL_HALO, r - CELL_HALO);
            ClearCell(c - CELL_HALO, r);
            ClearCell(c - CELL_HALO, r + CELL_HALO);
            ClearCell(c, r - CELL_HALO);
            ClearCell(c, r);
            ClearCell(c, r + CELL_HALO);
            ClearCell(c + CELL_HALO, r - CELL_HALO);
            ClearCell(c + CELL_HALO, r);
            ClearCell(c + CELL_HALO, r + CELL_HALO);
        }

        /// <summary>
        /// The parser sizes this array Rows by Columns; Rows and Columns must stay consistent with
        /// it.
        /// </summary>
        public int[,] Times
        {
            get { return _times; }
            set { _times = value; }
        }

        public int Columns
        {
            get { return _columns; }
            set { _columns = value; }
        }

        public int Rows
        {
            get { return _rows; }
            set { _rows = value; }
        }

        public Int16 CellTimeBase
        {
            get { return _cellTimeBase; }
            set { _cellTimeBase = value; }
        }

        public Int64 CreationTime
        {
            get { return _CreationTime; }
            set { _CreationTime = value; }
        }

        public Int16 CellWidth
        {
            get { return _cellWidth; }
            set { _cellWidth = value; }
        }

        public Int16 CellHeight
        {
            get { return _cellHeight; }
            set { _cellHeight = value; }
        }

        public int PageWidth
        {
            get { return _pageWidth; }
            set { _pageWidth = value; }
        }

        public int Pageheight
        {
            get { return _pageHeight; }
            set { _pageHeight = value; }
        }

        public Byte HeaderFlags
        {
            get { return _headerFlags; }
            set { _headerFlags = value; }
        }

        public Byte HeaderVersion
        {
            get { return _headerVersion; }
            set { _headerVersion = value; }
        }

        public UInt16 HeaderMagic
        {
            get { return _headerMagic; }
            set { _headerMagic = value; }
        }

        public UInt64 PageAddress
        {
            get { return _pageAddress; }
            set { _pageAddress = value; }
        }
    }
}
