/*
 * Joins pipe failure events from pfail.csv to installed-pipe records from pdata.csv by part ID,
 * then writes the joined failures to p_fail_events.json and p_fail_events.csv. The pipe rows
 * become a lookup keyed by part ID, and each failure copies its pipe's install year, diameter,
 * length and material from it. Failures whose ID has no pipe are printed and later dropped.
 */
using CsvHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Elmelor.JoinData
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine($"{DateTime.Now} reading pdata.csv");
            List<pipe> allpp = new List<pipe>();
            using (var csv = new CsvReader(new StreamReader("pdata.csv")))
            {
                // Reading the first row and calling ReadHeader lets GetField find columns by
                // header name instead of by position.
                csv.Read();
                csv.ReadHeader();
                while (csv.Read())
                {
                    pipe p = new pipe();
                    p.part_id = csv.GetField("Part ID");
                    p.part_year = csv.GetField<int>("Install Year");
                    p.diameter = csv.GetField<int>("Diameter Size");
                    p.length = csv.GetField<double>("Length");
                    p.material = csv.GetField("Material");
                    allpp.Add(p);
                }
            }

            Console.WriteLine($"{DateTime.Now} reading pfail.csv");
            List<failpipe> allfp = new List<failpipe>();
            using (var csv = new CsvReader(new StreamReader("pfail.csv")))
            {
                csv.Read();
                csv.ReadHeader();
                while (csv.Read())
                {
                    failpipe p = new failpipe();
                    p.part_id = csv.GetField("Part ID");
                    p.fail_year = csv.GetField<int>("Failure_Year");
                    allfp.Add(p);
                }
            }

            // ToDictionary throws if two pdata.csv rows share a Part ID, so IDs there must be
            // unique.
            Dictionary<string, pipe> dic = allpp.ToDictionary(c => c.part_id, v => v);

            Console.WriteLine($"{DateTime.Now} combining...");
            foreach (var fail in allfp)
            {
                if (dic.ContainsKey(fail.part_id))
                {
                    var p = dic[fail.part_id];
                    fail.part_year = p.part_year;
                    fail.diameter = p.diameter;
                    fail.length = p.length;
                    fail.material = p.material;
                }
                else
                {
                    // An unmatched failure keeps part_year at its default of 0.
                    Console.WriteLine(fail.part_id);
                }
            }

            Console.WriteLine($"{DateTime.Now} ordering...");
            // The part_year > 0 filter removes unmatched failures, and also any matched pipe whose
            // install year is 0 or less. Within one part, failures in 2010 and 2005 come out as
            // 2005 first.
            var full = allfp.Where(p=>p.part_year>0).OrderBy(p => p.part_id).ThenBy(p => p.fail_year).ThenBy(p => p.part_year).ToList();

            Console.WriteLine($"{DateTime.Now} saving...");
            File.WriteAllText("p_fail_events.json", JsonConvert.SerializeObject(full));
            using (var outfile = new CsvWriter(new StreamWriter(new FileStream("p_fail_events.csv", FileMode.Create))))
            {
                outfile.WriteRecords(full);
            }

            Console.WriteLine($"{DateTime.Now} done!");
            // Waits for console input so the window stays open after the run.
            Console.Read();
        }
    }

    class pipe
    {
        public string part_id { get; set; }
        public int part_year { get; set; }

        public int diameter { get; set; }
        public double length { get; set; }
        public string material { get; set; }
    }

    /// <summary>
    /// The pipe fields stay at their defaults until the join copies them in.
    /// </summary>
    class failpipe
    {
        public string part_id { get; set; }
        public int part_year { get; set; }

        public int diameter { get; set; }
        public double length { get; set; }
        public string material { get; set; }

        public int fail_year { get; set; }
    }
}
