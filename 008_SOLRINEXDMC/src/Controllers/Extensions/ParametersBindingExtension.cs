using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Telerik.Web.Mvc;
using Telerik.Web.Mvc.Extensions;


namespace SOLRINEX.DMC.Controllers.Extensions
{
   public static class ParametersBindingExtension
    {

      /// <summary>
      /// Narrows the rows with the grid's filter descriptors. An empty descriptor list returns the
      /// query unchanged.
      /// </summary>
      public static IQueryable<dDevice> ApplyFiltering(this IQueryable<dDevice> data, IList<IFilterDescriptor> filterDescriptors)
      {
         if (filterDescriptors.Any())
         {
            data = data.Where(ExpressionBuilder.Expression<dDevice>(filterDescriptors));
         }
         return data;
      }

      /// <summary>
      /// Turns a 1-based page number into Skip/Take. For example, page 3 with size 10 skips 20 rows
      /// and takes 10. Skip is applied only when both page and size are positive; a size of zero
      /// means no paging.
      /// </summary>
      public static IQueryable<dDevice> ApplyPaging(this IQueryable<dDevice> data, int currentPage, int pageSize)
      {
         if (pageSize > 0 && currentPage > 0)
         {
            data = data.Skip((currentPage - 1) * pageSize);
         }
         if (pageSize > 0)
         {
            data=data.Take(pageSize);
         }
         return data;
      }

      /// <summary>
      /// Orders by the grouping members first, then by the column sort descriptors in the order
      /// given. Each OrderBy becomes the primary key, so the keys are added from the last to the first.
      /// </summary>
      public static IQueryable<dDevice> ApplySorting(this IQueryable<dDevice> data, IList<GroupDescriptor> groupDescriptors, IList<SortDescriptor> sortDescriptors)
      {
         if (sortDescriptors.Any())
         {
            foreach (var sortDescriptor in sortDescriptors.Reverse())
            {
               data = AddSortExpression(data, sortDescriptor.SortDirection, sortDescriptor.Member);
            }
         }

         if (groupDescriptors.Any())
         {
            foreach (var groupDescriptor in groupDescriptors.Reverse())
            {
               data = AddSortExpression(data, groupDescriptor.SortDirection, groupDescriptor.Member);
            }
         }

         return data;
      }

      /// <summary>
      /// Adds one ordering for a supported grid column. Only ID, SoftwareVersion, IMEI and
      /// RegistrationTime are recognised; any other member returns the query unchanged.
      /// </summary>
      private static IQueryable<dDevice> AddSortExpression(IQueryable<dDevice> data, ListSortDirection sortDirection, string memberName)
      {
         // Any direction other than Ascending sorts descending.
         if (sortDirection == ListSortDirection.Ascending)
         {
            switch (memberName)
            {
               case "ID":
                  data = data.OrderBy(device => device.ID);
                  break;
               case "SoftwareVersion":
                  data = data.OrderBy(device => device.SoftwareVersion);
                  break;
               case "IMEI":
                  data = data.OrderBy(device => device.IMEI);
                  break;
               case "RegistrationTime":
                  data = data.OrderBy(device => device.RegistrationTime);
                  break;
            }
         }
         else
         {
            switch (memberName)
            {
               case "ID":
                  data = data.OrderByDescending(device => device.ID);
                  break;
               case "SoftwareVersion":
                  data = data.OrderByDescending(device => device.SoftwareVersion);
                  break;
               case "IMEI":
                  data = data.OrderByDescending(device => device.IMEI);
                  break;
               case "RegistrationTime":
                  data = data.OrderByDescending(device => device.RegistrationTime);
                  break;
            }
         }
         return data;
      }
   }
}
