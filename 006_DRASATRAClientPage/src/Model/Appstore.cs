/*
 * One row of the per-user APPSTORE cache: an app's category, links, size, version, download count
 * and rating, keyed by userId and id.
 */
using System;

namespace DRASATRA.Client.Page.Model
{
    /// <summary>
    /// 应用商店分类（表 APPSTORE）
    /// </summary>
    public class Appstore
    {
        public string userId { get; set; }
        public int id { get; set; }
        public int category { get; set; }
        public string icon { get; set; }
        public string name { get; set; }
        public string discription { get; set; }
        public string objLink { get; set; }
        public string appLink { get; set; }
        public int size { get; set; }
        public string version { get; set; }
        public DateTime updateTime { get; set; }
        public int downloadCount { get; set; }
        public int rate { get; set; }
        public int level { get; set; }
    }
}
