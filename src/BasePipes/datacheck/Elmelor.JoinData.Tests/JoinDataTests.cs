/*
 * Runs the JoinData program's entry point against two small CSV inputs in a temporary directory,
 * then checks the two files it writes. The expected output keeps only failures whose part has a
 * pipe row, renames the columns, and sorts by part then failure year.
 */
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Elmelor.JoinData.Tests
{
    public class JoinDataTests
    {
        [Fact]
        public void JoinsFailuresToPipesLeavesOutUnknownAndOrders()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            File.WriteAllText(Path.Combine(dir, "pdata.csv"), "Part ID,Install Year,Diameter Size,Length,Material\nB,1990,100,8.5,PVC\nA,1975,150,12,CI\n");
            // Part X has no pipe row, so its failure must be dropped. Part A's failures are listed
            // 2012 before 2008, so the expected output checks the sort.
            File.WriteAllText(Path.Combine(dir, "pfail.csv"), "Part ID,Failure_Year\nB,2015\nX,2010\nA,2012\nA,2008\n");
            // Relative input and output file names resolve here, because the program is run with
            // no arguments.
            Directory.SetCurrentDirectory(dir);
            // An empty reader makes any console read return end of input instead of blocking the
            // test.
            Console.SetIn(new StringReader(""));

            Assembly.Load("Elmelor.JoinData").EntryPoint.Invoke(null, new object[] { new string[0] });

            Assert.Equal(new[]
            {
                "part_id,part_year,diameter,length,material,fail_year",
                "A,1975,150,12,CI,2008",
                "A,1975,150,12,CI,2012",
                "B,1990,100,8.5,PVC,2015",
            }, File.ReadAllLines("p_fail_events.csv"));
            // Both sides are re-serialised through JArray, so layout does not matter. Values and
            // types must still match, such as length 12.0 as a float.
            Assert.Equal(JArray.Parse(@"[
                {part_id:'A',part_year:1975,diameter:150,length:12.0,material:'CI',fail_year:2008},
                {part_id:'A',part_year:1975,diameter:150,length:12.0,material:'CI',fail_year:2012},
                {part_id:'B',part_year:1990,diameter:100,length:8.5,material:'PVC',fail_year:2015}]").ToString(),
                JArray.Parse(File.ReadAllText("p_fail_events.json")).ToString());
        }
    }
}
