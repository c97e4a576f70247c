/*
 * One menu entry with a title, icon and command, plus alternative navigation targets (a type, a
 * page instance, a PageType value or a web view URL) and a list of tags.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using RALVONO.Mobile.Models.DbModels;
using Xamarin.Forms;

namespace RALVONO.Mobile.Models.AppModels
{
    public class MenuItem
    {
        public string Title { get; set; }
        public ICommand Command { get; set; }
        public string IconSource { get; set; }

        public Type TargetType { get; set; }
        public Page TargetPage { get; set; }
        public PageType Page { get; set; }

        public string WebViewUrl { get; set; }

        public List<string> Tags { get; set; }
    }
}
