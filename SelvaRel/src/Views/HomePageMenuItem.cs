/*
 * Holds one side menu entry: its page id and title, plus the colors and images for its normal and
 * pressed states, all copied from the version model.
 */
using System;

namespace SelvaRel.Views
{
    public class HomePageMenuItem
    {
		public string Id { get; set; }
		public string Title { get; set; }
		public string MenuText { get; set; }
		public string MenuTextBackground { get; set; }
		public string MenuLine { get; set; }
		public string MenuTextPressed { get; set; }
		public string MenuTextBackgroundPressed { get; set; }
		public string Image { get; set; }
		public string ImagePressed { get; set; }
		public Type TargetType { get; set; }
    }
}
