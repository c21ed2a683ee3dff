/*
 * Reports a JXL import: the data set metadata, coordinate reference system, success flag, good and
 * bad point counts, and bad point indices, which start as an empty list.
 */
using System;
using Trimble.Ems.Lsi;
using System.Collections.Generic;

namespace Services.Pcl.Utils
{
    public class ImportJxlResult
    {
        public IDataSetMetadata dataSet;
        public ICrs crs;
        public Boolean isSuccess;
        public int correctPointCount;
        public int errorPointCount;
        public List<int> errorPointIndex = new List<int>();

        public bool CoordinateFromGrid;
    }
}
