using HRISv2.Models.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace HRISv2.Components.Layout.CommonComponents
{
    /// <summary>
    /// The import dialog: template download, the file choice and OK; the page that hosts it does
    /// the work.
    /// </summary>
    public partial class _import_modal
    {
        [Inject] private GlobalVariable globalVariable { get; set; }

        [Parameter] public EventCallback OnCancel { get; set; }
        [Parameter] public EventCallback OnDownload { get; set; }
        [Parameter] public EventCallback<IBrowserFile> OnFileSelected { get; set; }
        [Parameter] public EventCallback OnApply { get; set; }

        private Task Cancel() => OnCancel.InvokeAsync();

        private Task Download() => OnDownload.InvokeAsync();

        private Task FileSelected(InputFileChangeEventArgs e) => OnFileSelected.InvokeAsync(e.File);

        private Task Ok() => OnApply.InvokeAsync();
    }
}
