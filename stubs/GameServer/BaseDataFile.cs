// The game's base data (src/data/GameBaseData.txt) read into the project's own Net.Model row
// classes. The file holds one section per table:
//   [t_x_templete]
//   field1<TAB>field2<TAB>...      header: the row class's field names
//   value1<TAB>value2<TAB>...      one row a line
// Lines starting with '#' and blank lines are skipped. A field left out of the header or a cell
// left empty keeps the field's default (0, or "" for text). In text, "\n" stands for a line break.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace GameServerStandIn
{
    public static class BaseDataFile
    {
        /// <summary>Reads the file into a GameBaseData; a wrong table, field or value throws.</summary>
        public static GameBaseData Read(string path)
        {
            GameBaseData data = new GameBaseData();
            FieldInfo tableField = null;
            Type rowType = null;
            FieldInfo[] columns = null;
            List<object> rows = null;
            int lineNumber = 0;
            foreach (string rawLine in File.ReadLines(path, Encoding.UTF8))
            {
                lineNumber++;
                string line = rawLine.TrimEnd('\r');
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                try
                {
                    if (line.StartsWith("["))
                    {
                        store(data, tableField, rowType, rows);
                        string table = line.Trim().TrimStart('[').TrimEnd(']');
                        tableField = typeof(GameBaseData).GetField(table + "_List");
                        if (tableField == null)
                        {
                            throw new InvalidDataException("no table " + table);
                        }
                        rowType = tableField.FieldType.IsArray ? tableField.FieldType.GetElementType() : tableField.FieldType.GetGenericArguments()[0];
                        columns = null;
                        rows = new List<object>();
                    }
                    else if (rowType == null)
                    {
                        throw new InvalidDataException("row outside a table");
                    }
                    else if (columns == null)
                    {
                        string[] names = line.Split('\t');
                        columns = new FieldInfo[names.Length];
                        for (int i = 0; i < names.Length; i++)
                        {
                            columns[i] = rowType.GetField(names[i].Trim());
                            if (columns[i] == null)
                            {
                                throw new InvalidDataException(rowType.Name + " has no field " + names[i]);
                            }
                        }
                    }
                    else
                    {
                        rows.Add(readRow(rowType, columns, line.Split('\t')));
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidDataException(path + ":" + lineNumber + ": " + ex.Message, ex);
                }
            }
            store(data, tableField, rowType, rows);
            return data;
        }

        private static object readRow(Type rowType, FieldInfo[] columns, string[] cells)
        {
            if (cells.Length > columns.Length)
            {
                throw new InvalidDataException("more cells than header fields");
            }
            object row = Activator.CreateInstance(rowType);
            foreach (FieldInfo field in rowType.GetFields())
            {
                if (field.FieldType == typeof(string))
                {
                    field.SetValue(row, string.Empty);
                }
            }
            for (int i = 0; i < cells.Length; i++)
            {
                string cell = cells[i];
                if (cell.Length == 0)
                {
                    continue;
                }
                FieldInfo field = columns[i];
                object value;
                if (field.FieldType == typeof(string))
                {
                    value = cell.Replace("\\n", "\n");
                }
                else if (field.FieldType == typeof(int))
                {
                    value = int.Parse(cell, CultureInfo.InvariantCulture);
                }
                else if (field.FieldType == typeof(float))
                {
                    value = float.Parse(cell, CultureInfo.InvariantCulture);
                }
                else if (field.FieldType == typeof(sbyte))
                {
                    value = sbyte.Parse(cell, CultureInfo.InvariantCulture);
                }
                else
                {
                    throw new InvalidDataException("field " + field.Name + " has an unknown type " + field.FieldType);
                }
                field.SetValue(row, value);
            }
            return row;
        }

        private static void store(GameBaseData data, FieldInfo tableField, Type rowType, List<object> rows)
        {
            if (tableField == null)
            {
                return;
            }
            IList list;
            if (tableField.FieldType.IsArray)
            {
                list = Array.CreateInstance(rowType, rows.Count);
                for (int i = 0; i < rows.Count; i++)
                {
                    list[i] = rows[i];
                }
            }
            else
            {
                list = (IList)Activator.CreateInstance(tableField.FieldType);
                foreach (object row in rows)
                {
                    list.Add(row);
                }
            }
            tableField.SetValue(data, list);
        }

        /// <summary>The GameBaseData bundle's payload, written by the project's GameBaseDataDao.</summary>
        public static byte[] ToBytes(GameBaseData data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    new GameBaseDataDao().WriteData(writer, data);
                }
                return stream.ToArray();
            }
        }
    }
}
