/*
 * Holds the changeable state of one bot run: search inputs, paging position, run flags, collected
 * records and counters. The constructor gives every member a default so no list starts null, and
 * SetData later swaps in a run's results and logs.
 */
using System;
using System.Collections.Generic;

namespace Obsalin
{
    public class AppSession
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string LastProcess { get; set; }
        public string SearchKeyword { get; set; }
        public string Category { get; set; }
        public int TargetLimit { get; set; }
        public bool IsDebug { get; set; }
        public bool IsLoadImage { get; set; }
        public int Page { get; set; }
        public int ScrollKe { get; set; }

        public bool IsProcessing { get; set; }
        public bool IsStopScroll { get; set; }
        public AppSettings Cfg { get; set; }
        public List<LeadTarget> Targets { get; set; }
        public List<Lead> Results { get; set; }
        public List<Log> Logs { get; set; }
        public List<string> ListIds { get; set; }
        public List<string> ListIdsStr { get; set; }
        public int JmlInsert { get; set; }
        public int JmlUpdate { get; set; }
        public int JmlIgnored { get; set; }
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// The code, name and cfg values are stored as given, with no null check.
        /// </summary>
        public AppSession(string code, string name, AppSettings cfg)
        {
            Code = code;
            Name = name;
            LastProcess = "";
            SearchKeyword = "";
            Category = "";
            // Paging and scrolling both start at 1, not 0.
            TargetLimit = 10;
            IsDebug = false;
            IsLoadImage = false;
            Page = 1;
            ScrollKe = 1;
            IsProcessing = false;
            IsStopScroll = false;
            Cfg = cfg;
            Targets = new List<LeadTarget>();
            Results = new List<Lead>();
            Logs = new List<Log>();
            ListIds = new List<string>();
            ListIdsStr = new List<string>();
            JmlInsert = 0;
            JmlUpdate = 0;
            JmlIgnored = 0;
            // LastUpdate is always set from UTC, so compare it with DateTime.UtcNow, not local
            // time.
            LastUpdate = DateTime.UtcNow;
        }

        /// <summary>Set scraped results and logs from a run.</summary>
        public void SetData(List<Lead> results, List<Log> logs)
        {
            // Both lists are stored by reference, not copied, so later changes by the caller show
            // here. The counters and ID lists are left as they were.
            Results = results;
            Logs = logs;
            LastUpdate = DateTime.UtcNow;
        }
    }

    public class LeadTarget { }

    public class Lead
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
    }

    public class Log
    {
        public DateTime Time { get; set; }
        public string Message { get; set; }
    }
}
