using System;
using System.Data.SqlTypes;

using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.FluentUI.AspNetCore.Components;

using HRISv2.Classes;
using HRISv2.Pages.GlobalVariable;

using Newtonsoft.Json;

namespace HRISv2.Components.Pages.Maintenance.Employee.EmployeeList
{
    public partial class EmployeeForm
    {
        /// <summary>
        /// Bound from the "/employee-form/{id:int}" route, so URLs with a non-integer segment never
        /// reach this page.
        /// </summary>
        [Parameter] public int id { get; set;}
    
        /// <summary>
        /// Shared by all five step forms; it only logs, and users see the per-field
        /// ValidationMessage output instead.
        /// </summary>
        private void OnInvalidSubmit()
        {
            Console.WriteLine("INVALID");
        }
    }
}
