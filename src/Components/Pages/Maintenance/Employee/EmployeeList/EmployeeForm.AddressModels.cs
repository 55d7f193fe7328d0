/*
 * Holds the address lookup rows that the employee form's cascading pickers deserialize; provinces,
 * cities and barangays each carry their parent levels' ids. Each picker's change handler finds the
 * chosen name's row and sends its id to fetch the next level. Every property here is a nullable
 * string.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json;

namespace HRISv2.Components.Pages.Maintenance.Employee.EmployeeList
{
    public partial class EmployeeForm : ComponentBase
    {
        public partial class RegionModel
        {
            public string? region_Id { get; set; }
        }

        public partial class ProvinceModel
        {
            public string? province { get; set; }
            public string? province_Id { get; set; }
            public string? region_Id { get; set; }
        }

        public partial class CityModel
        {
            public string? city { get; set; }
            public string? province_Id { get; set; }
            public string? region_Id { get; set; }
            public string? city_Id { get; set; }
        }

        public partial class BarangayModel
        {
            public string? barangay { get; set; }
            public string? province_Id { get; set; }
            public string? region_Id { get; set; }
            public string? city_Id { get; set; }
        }
    }
}
