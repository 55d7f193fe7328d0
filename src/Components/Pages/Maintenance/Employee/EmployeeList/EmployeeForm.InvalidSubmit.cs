/*
 * Logs a fixed marker to the console when the employee form fails validation on submit; nothing
 * else about the form changes.
 */
using System;
using System.Data.SqlTypes;

using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.FluentUI.AspNetCore.Components;


using Newtonsoft.Json;

namespace HRISv2.Components.Pages.Maintenance.Employee.EmployeeList
{
    public partial class EmployeeForm
    {
        private void OnInvalidSubmit()
        {
            Console.WriteLine("INVALID");
        }
    }
}
