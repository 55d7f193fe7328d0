/*
 * Declares the state a form component keeps: a step sequence, three free selection strings, lookup
 * lists for departments, positions, levels, user, employee, salary and payroll types, managers,
 * and a region, province, city and barangay chain, plus fields for a file input, an upload flag
 * and five progress counters. The nested classes give the row shapes those lists hold. Several of
 * them carry the key of the level above, which ties the address and position lists together.
 */
using Microsoft.AspNetCore.Components;
using HRISv2.Models;
using System.Collections.Generic;
using Microsoft.FluentUI.AspNetCore.Components;
using System.Security.Policy;
using Newtonsoft.Json;
using static HRISv2.Components.Pages.Maintenance.Employee.EmployeeList.EmployeeForm;

namespace HRISv2.Components.Pages.Maintenance.Employee.EmployeeList
{
    public partial class EmployeeForm : ComponentBase
    {   
        /// <summary>
        /// StepSequence holds a single step while steps holds the list; steps starts as default!,
        /// so it is null until something assigns it.
        /// </summary>
        private WizardStepSequence StepSequence;
        private List<WizardStepSequence> steps { get; set; } = default!;
        private string selectValue1;
        private string selectValue2;
        private string selectValue3;
        /// <summary>
        /// Each lookup list below starts null behind a null-forgiving initializer, so code that
        /// reads one before it is filled gets null, not an empty list.
        /// </summary>
        private List<DepartmentModel> departments = null!;
        private List<PositionModel> positions = null!;
        private List<PositionLevelModel> positionsLevel = null!;
        private List<UserTypeModel> userTypes = null!;
        private List<EmployeeTypeModel> employeeTypes = null!;
        private List<Manager> managers = null!;
        private TblUsersModel _item = null!;
        private bool _formUploading = false;
        private FluentInputFile myFileUploader = null!;
        /// <summary>
        /// progressPercent is a nullable int that starts null. It is separate from the non-nullable
        /// ProgressPercent below, which starts at 0, and the two names differ only in case.
        /// </summary>
        private int? progressPercent = null;
        private string? progressTitle;
        private int ProgressPercent;
        private int ProgressPagibigPercent;
        private int ProgressPhilhealthPercent;
        private int ProgressTinPercent;
        private int ProgressOtherPercent;
        private List<SalaryTypeModel> salaryTypes = null!;
        private List<PayrollTypeModel> payrollTypes = null!;
        private List<RegionModel> regions = null!;
        private List<ProvinceModel> province = null!;
        private List<CityModel> city = null!;
        private List<BarangayModel> barangay = null!;

        public partial class Manager
        {
            public string? Value { get; set; }
            public string? Text { get; set; }
        }

        public partial class EmployeeTypeModel
        {
            public int Id { get; set; }
            public string? EmployeeType { get; set; }
            public string? Description { get; set; }
        }

        public partial class DepartmentModel
        {
            public int IdDepartment { get; set; }
            public string? DepartmentName { get; set; }

        }

        public partial class PositionModel
        {
            public int IdPosition { get; set; }
            public string? PositionName { get; set; }
            /// <summary>
            /// Each position carries IdDepartment, the same key DepartmentModel uses, so a position
            /// can be matched to its department.
            /// </summary>
            public int IdDepartment { get; set; }
        }

        public partial class PositionLevelModel
        {
            public int IdPositionLevel { get; set; }
            public string? PositionLevelName { get; set; }
        }

        public partial class UserTypeModel
        {
            public int Id { get; set; }
            public string? UserType { get; set; }
            public string? Description { get; set; }
        }

        public partial class RegionModel
        {
            public int Id { get; set; }
            public string? Code { get; set; }
            public string? Name { get; set; }
        }

        public partial class ProvinceModel
        {
            public int Id { get; set; }
            public string? Code { get; set; }
            public string? Name { get; set; }
            /// <summary>
            /// RegionId is nullable here and in CityModel, so an unset key stays null.
            /// </summary>
            public int? RegionId { get; set; }
        }

        public partial class CityModel
        {
            public int Id { get; set; }
            public string? Code { get; set; }
            public string? Name { get; set; }
            public int? RegionId { get; set; }
            public int? ProvinceId { get; set; }
        }
        public partial class BarangayModel
        {
            public int Id { get; set; }
            public string? Code { get; set; }
            public string? Name { get; set; }
            /// <summary>
            /// Unlike the province and city keys, these three ids are non-nullable ints, so an
            /// unset value reads as 0 rather than null.
            /// </summary>
            public int RegionId { get; set; }
            public int ProvinceId { get; set; }
            public int CityMunicipalityId { get; set; }
        }

        public class UserAttachment
        {
            public int Id_Attachment { get; set; }
            public string? FileName { get; set; }
            /// <summary>
            /// FilePath is typed as a byte array, so it holds content bytes, not a path string.
            /// </summary>
            public byte[]? FilePath { get; set; }
        }

        public partial class SalaryTypeModel
        {
            public int Id { get; set; }
            public string? SalaryType { get; set; }
        }

        public partial class PayrollTypeModel
        {
            public int Id { get; set; }
            public string? PayrollType { get; set; }
        }

    }
}
