/*
 * Extension methods on ILookupService that let a user pick one data row from a list. Each method
 * orders the rows it is given and sometimes filters them first. It wraps each row in a summary
 * object and finds the entry to pre-select by comparing one key against the caller's current
 * value. It then builds a LookupRequest with a localised title and a group selector, and awaits
 * OpenLookup. The result is mapped from the summary back to its underlying row, so callers only
 * ever see row types. The methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifs.Uma.Framework.Profiles;
using Ifs.Uma.UI.Services;
using TimeTracker.Core.Interfaces;
using TimeTracker.Data;
using TimeTracker.Localisation;
using System.Threading.Tasks;

namespace TimeTracker.Core.Forms
{
    public static class LookupExtensions
    {
        /// <summary>
        /// Lets the user pick a project activity; the lookup result carries the ProjectActivityRow
        /// of the chosen entry.
        /// </summary>
        public async static Task<LookupResult<ProjectActivityRow>> LookupProjectActivity(this ILookupService lookupService,IDataHandler dataHandler,int selectedPseudoId, IEnumerable<ProjectActivityRow> activities)
        {
            // Sorts by four keys in turn: description, then sub-project description, then activity
            // number, then report cost name. For example, two rows with the same description and
            // sub-project are ordered by ActivityNo. The query is deferred, so each enumeration
            // builds new summary objects.
            var items = activities.OrderBy(i => i.Description).ThenBy(i =>i.SubProjDesc).ThenBy(i => i.ActivityNo).ThenBy(i => i.ReportCostName).Select(i => new ProjectActivitySummary(i));
            // Matching is on ActivityLinkPseudoId; if no row has that id, selected is null and the
            // lookup opens with nothing pre-selected.
            var selected = items.FirstOrDefault(i => i.ProjectActivity.ActivityLinkPseudoId == selectedPseudoId);

            var request = new LookupRequest<ProjectActivitySummary>(
                TimeTracker.Localisation.Resources.ProjectActivity,
                items,
                selected);
            // Groups entries under their activity description, which is also the first sort key.
            request.GroupSelector = (i => i.ProjectActivity.Description);

            var result = await lookupService.OpenLookup(request);
            // Unwraps the chosen summary so the caller gets the ProjectActivityRow rather than the
            // display wrapper.
            return result.Map(i => i.ProjectActivity);
        }


        public async static Task<LookupResult<AbsenceTypeRow>> LookupAbsenceType(this ILookupService lookupService, IDataHandler dataHandler, string selectedAbsenceType, IEnumerable<AbsenceTypeRow> absences)
        {
            var items = absences.OrderBy(i => i.AbsenceTypeName).Select(i => new AbsenceTypeSummary(i));
            // Matches on AbsenceTypeId, but sorting and grouping use AbsenceTypeName. If no id
            // matches, selected is null and nothing is pre-selected.
            var selected = items.FirstOrDefault(i => i.Row.AbsenceTypeId == selectedAbsenceType);

            var request = new LookupRequest<AbsenceTypeSummary>(
                TimeTracker.Localisation.Resources.AbsenceTypes,
                items,
                selected);
            request.GroupSelector = (i => i.Row.AbsenceTypeName);

            var result = await lookupService.OpenLookup(request);
            return result.Map(i => i.Row);
        }

        public async static Task<LookupResult<WageCodeRow>> LookupWageCode(this ILookupService lookupService, IDataHandler dataHandler, string selectedWageCode, IEnumerable<WageCodeRow> wageCodes)
        {
            var items = wageCodes.OrderBy(i => i.WageName).ThenBy(i => i.WageName).Select(i => new WageCodeSummary(i));
            // A null or empty selectedWageCode skips the search entirely. For example, passing ""
            // leaves nothing pre-selected even if some row's WageCode is also "".
            var selected = string.IsNullOrEmpty(selectedWageCode) ? null : items.FirstOrDefault(i => i.WageCode.WageCode == selectedWageCode);

            var request = new LookupRequest<WageCodeSummary>(
                TimeTracker.Localisation.Resources.FieldNameWageCodes,
                items,
                selected);
            // Grouping by WageName matches the sort order, so each group's entries sit together.
            request.GroupSelector = (i => i.WageCode.WageName);

            var result = await lookupService.OpenLookup(request);
            return result.Map(i => i.WageCode);
        }


        public async static Task<LookupResult<WorkOrderTaskRow>> LookupWorkOrderTask(this ILookupService lookupService, IDataHandler dataHandler, long? selectedTaskId, IEnumerable<WorkOrderTaskRow> workOrderTasks,long woNo)
        {
            // Only tasks whose WoNo equals woNo are offered. For example, with woNo 1001, tasks
            // belonging to work order 1002 never appear, and tasks are listed by TaskSeq.
            var items = workOrderTasks.Where(i => i.WoNo == woNo).OrderBy(i => i.TaskSeq).Select(i => new WorkOrderTaskSummary(i));
            // The selection is found among the filtered tasks only, so a selectedTaskId that
            // belongs to another work order selects nothing. A null selectedTaskId matches no task
            // with a non-null TaskSeq.
            var selected = items.FirstOrDefault(i => i.WorkOrderTask.TaskSeq == selectedTaskId);

            var request = new LookupRequest<WorkOrderTaskSummary>(
                TimeTracker.Localisation.Resources.FieldNameTasks,
                items,
                selected);
            request.GroupSelector = (i => i.WorkOrderTask.TaskDesc);

            var result = await lookupService.OpenLookup(request);
            return result.Map(i => i.WorkOrderTask);
        }

        public async static Task<LookupResult<ResourceGroupRow>> LookupResourceGroup(this ILookupService lookupService, IDataHandler dataHandler, string selectedResourceGroup, IEnumerable<ResourceGroupRow> resourceGroups)
        {
            // Ordered by the resource group code, but grouped below by its description.
            var items = resourceGroups.OrderBy(i => i.ResourceGroup).Select(i => new WorkOrderResourceGroupSummary(i));
            var selected = items.FirstOrDefault(i => i.ResourceGroup.ResourceGroup == selectedResourceGroup);

            var request = new LookupRequest<WorkOrderResourceGroupSummary>(
                TimeTracker.Localisation.Resources.FieldNameResourceGroups,
                items,
                selected);
            request.GroupSelector = (i => i.ResourceGroup.ResourceGroupDescription);

            var result = await lookupService.OpenLookup(request);
            return result.Map(i => i.ResourceGroup);
        }

        public async static Task<LookupResult<WorkOrderPlanningRow>> LookupWorkOrderPlanning(this ILookupService lookupService, IDataHandler dataHandler, long? PlanningLineNo, IEnumerable<WorkOrderPlanningRow> workOrderPlannings,long woNo)
        {
            // Works like the task lookup: plans are restricted to work order woNo and ordered by
            // PlanLineNo before the pre-selection is searched.
            var items = workOrderPlannings.Where(i => i.WoNo == woNo).OrderBy(i => i.PlanLineNo).Select(i => new WorkOrderPlanningSummary(i));
            var selected = items.FirstOrDefault(i => i.WorkOrderPlanning.PlanLineNo == PlanningLineNo);

            var request = new LookupRequest<WorkOrderPlanningSummary>(
                TimeTracker.Localisation.Resources.FieldNamePlannings,
                items,
                selected);
            request.GroupSelector = (i => i.WorkOrderPlanning.TaskDesc);
            // Sets AllowNull on the request. Only this method, LookupTimeType and
            // LookupSalesPartNo set it.
            request.AllowNull = true;
            
            var result = await lookupService.OpenLookup(request);
            return result.Map(i => i.WorkOrderPlanning);
        }

        public async static Task<LookupResult<WorkOrderTimeTypeRow>> LookupTimeType(this ILookupService lookupService, IDataHandler dataHandler, string TimeTypeId, IEnumerable<WorkOrderTimeTypeRow> workOrderTimeTypes)
        {
            var items = workOrderTimeTypes.OrderBy(i => i.TimeTypeId).Select(i => new WorkOrderTimeTypeSummary(i));
            // Time types are not filtered, and the pre-selection is an exact string match on
            // TimeTypeId.
            var selected = items.FirstOrDefault(i => i.WorkOrderTimeType.TimeTypeId == TimeTypeId);

            var request = new LookupRequest<WorkOrderTimeTypeSummary>(
                TimeTracker.Localisation.Resources.FieldNameTimeType,
                items,
                selected);
            request.GroupSelector = (i => i.WorkOrderTimeType.TimeTypeDesc);
            // Sets AllowNull on the request, as the planning and sales part lookups do.
            request.AllowNull = true;

            var result = await lookupService.OpenLookup(request);
            return result.Map(i => i.WorkOrderTimeType);
        }

        public async static Task<LookupResult<WorkOrderRow>> LookupWorkOrder(this ILookupService lookupService, IDataHandler dataHandler, long? selectedWorkOrder, IEnumerable<WorkOrderRow> workOrders,IRoamingProfile roamingProfile,string maintOrg)
        {
            // Only work orders whose MaintOrg equals maintOrg are offered, using ordinal string
            // equality. A null maintOrg therefore keeps only rows whose MaintOrg is also null.
            var items = workOrders.Where(i => i.MaintOrg == maintOrg).OrderBy(i => i.WoNo).Select(i => new WorkOrderSummary(i));
            // Compares the long? selectedWorkOrder with each WoNo. A null value pre-selects
            // nothing unless a row's WoNo is itself null.
            var selected = items.FirstOrDefault(i => i.WorkOrder.WoNo == selectedWorkOrder);

            var request = new LookupRequest<WorkOrderSummary>(
                TimeTracker.Localisation.Resources.FieldNameWorkOrders,
                items,
                selected);
            request.GroupSelector = (i => i.WorkOrder.WoDesc);

            var result = await lookupService.OpenLookup(request);
            return result.Map(i => i.WorkOrder);
        }

        public async static Task<LookupResult<SalesPartRow>> LookupSalesPartNo(this ILookupService lookupService, IDataHandler dataHandler, string selectedSalesPart, IEnumerable<SalesPartRow> salesParts, string selectedContract)
        {
            // All sales parts are listed in SalesPartNo order without filtering; selectedContract
            // does not take part in building the list.
            var items = salesParts.OrderBy(i => i.SalesPartNo).Select(i => new WorkOrderSalesPartSummary(i));
            var selected = items.FirstOrDefault(i => i.SalesPart.SalesPartNo == selectedSalesPart);

            var request = new LookupRequest<WorkOrderSalesPartSummary>(
                TimeTracker.Localisation.Resources.FieldNameSalesPart,
                items,
                selected);
            // Groups by the part description, while the list is sorted by part number.
            request.GroupSelector = (i => i.SalesPart.Description);
            request.AllowNull = true;

            var result = await lookupService.OpenLookup(request);
            // Unwraps the chosen summary to its SalesPartRow, the same way every other lookup here
            // returns its row.
            return result.Map(i => i.SalesPart);
        }

    }
}
