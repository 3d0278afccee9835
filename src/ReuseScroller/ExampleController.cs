/*
 * Specializes the generic base controller for ScoreItem entries and lets callers supply the list
 * used as its cell data.
 */
namespace ReuseScroller
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

    public class ExampleController : BaseController<ScoreItem>
    {
        public ExampleController()
        {
        }

        protected override void Start()
        {
            base.Start();
        }
        public void SetData(List<ScoreItem> lst)
        {
            // Hands the caller's list to the inherited CellData as is, with no null check or
            // filtering.
            this.CellData = lst;
        }
    }
}
