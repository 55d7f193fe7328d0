/*
 * Lets the user change a date range held in the shared GlobalVariable: the dialog edits local
 * copies of the start and end dates and writes them back only when Apply runs.
 */
using HRISv2.Models.Common;
using Microsoft.AspNetCore.Components;

namespace HRISv2.Components.Layout.CommonComponents
{
    /// <summary>
    /// Timesheet's date range dialog: Apply puts the chosen dates in DateRangeStart and
    /// DateRangeEnd, then raises OnApply.
    /// </summary>
    public partial class _date_range
    {
        [Inject] private GlobalVariable globalVariable { get; set; }

        [Parameter] public EventCallback OnApply { get; set; }
        [Parameter] public EventCallback OnCancel { get; set; }

        private DateTime startDate;
        private DateTime endDate;

        /// <summary>
        /// Copies the shared range in once; Cancel writes nothing back, so the shared values stay
        /// as they were.
        /// </summary>
        protected override void OnInitialized()
        {
            startDate = globalVariable.DateRangeStart;
            endDate = globalVariable.DateRangeEnd;
        }

        private async Task Apply()
        {
            globalVariable.DateRangeStart = startDate;
            globalVariable.DateRangeEnd = endDate;
            await OnApply.InvokeAsync();
        }

        private async Task Cancel()
        {
            await OnCancel.InvokeAsync();
        }
    }
}
