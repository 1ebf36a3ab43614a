/*
 * Holds one menu entry's data: a numeric id, a title, a target type and an action string, all
 * settable.
 */
using System;
using Xamarin.Forms;

namespace OBLAVIK.XamarinApp.Pages
{
    public class MasterDetailNavPageMenuItem
    {
        public MasterDetailNavPageMenuItem()
        {
        }
        public int Id { get; set; }

        public string Title { get; set; }

        public Type TargetType { get; set; }

        public string Action { get; set; }
    }
}
