// Stand-in for Telerik Extensions for ASP.NET MVC (Telerik.Web.Mvc), which no registry serves: the grid command
// that a grid's request binds to (page, page size, sorting, grouping, filtering, in the grid's query-string format)
// and the expression builder that turns its filters into a predicate. Members the console calls only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Mvc;

namespace Telerik.Web.Mvc
{
    /// <summary>
    /// Binds a grid's request values (page, size, orderBy, groupBy, filter) into a GridCommand and
    /// turns its filters into a predicate. The binder splits the filter on "~and~" and reads each
    /// condition as member, operator and operand, keeping a quoted operand as text and parsing any
    /// other as an invariant-culture decimal. ExpressionBuilder joins the conditions with AndAlso
    /// onto a constant true, reading each member as a property of T. String members use StartsWith,
    /// EndsWith or Contains behind a null check, or CompareOrdinal against zero for ordering, and
    /// other members take the value converted to their underlying type.
    /// </summary>
    public interface IFilterDescriptor
    {
    }

    public enum FilterOperator
    {
        IsEqualTo,
        IsNotEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        StartsWith,
        EndsWith,
        Contains
    }

    /// <summary>One condition: a member compared with a value.</summary>
    public class FilterDescriptor : IFilterDescriptor
    {
        public string Member { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
    }

    public class SortDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    public class GroupDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    /// <summary>
    /// What a grid asks for. Bound from the request: page, size, orderBy and groupBy ("Member-asc~Other-desc"), and
    /// filter ("Member~op~value~and~...", op one of eq, ne, lt, le, gt, ge, startswith, endswith, substringof;
    /// strings in single quotes).
    /// </summary>
    [ModelBinder(typeof(GridCommandBinder))]
    public class GridCommand
    {
        /// <summary>The first page of 10, as a grid asks for by default.</summary>
        public GridCommand()
        {
            Page = 1;
            PageSize = 10;
            FilterDescriptors = new List<IFilterDescriptor>();
            SortDescriptors = new List<SortDescriptor>();
            GroupDescriptors = new List<GroupDescriptor>();
        }

        public int Page { get; set; }
        public int PageSize { get; set; }
        public IList<IFilterDescriptor> FilterDescriptors { get; private set; }
        public IList<SortDescriptor> SortDescriptors { get; private set; }
        public IList<GroupDescriptor> GroupDescriptors { get; private set; }
    }

    public class GridCommandBinder : IModelBinder
    {
        private static readonly Dictionary<string, FilterOperator> Operators = new Dictionary<string, FilterOperator>
        {
            { "eq", FilterOperator.IsEqualTo }, { "ne", FilterOperator.IsNotEqualTo }, { "lt", FilterOperator.IsLessThan },
            { "le", FilterOperator.IsLessThanOrEqualTo }, { "gt", FilterOperator.IsGreaterThan }, { "ge", FilterOperator.IsGreaterThanOrEqualTo },
            { "startswith", FilterOperator.StartsWith }, { "endswith", FilterOperator.EndsWith }, { "substringof", FilterOperator.Contains }
        };

        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var command = new GridCommand();
            Func<string, string> value = key =>
            {
                var result = bindingContext.ValueProvider.GetValue(key);
                return result == null ? null : result.AttemptedValue;
            };
            int number;
            if (int.TryParse(value("page"), out number)) command.Page = number;
            if (int.TryParse(value("size"), out number)) command.PageSize = number;
            foreach (var sort in Sorts(value("orderBy")))
                command.SortDescriptors.Add(new SortDescriptor { Member = sort.Key, SortDirection = sort.Value });
            foreach (var group in Sorts(value("groupBy")))
                command.GroupDescriptors.Add(new GroupDescriptor { Member = group.Key, SortDirection = group.Value });
            string filter = value("filter");
            if (!string.IsNullOrEmpty(filter))
            {
                foreach (string condition in filter.Split(new[] { "~and~" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = condition.Split(new[] { '~' }, 3);
                    object operand = parts[2].StartsWith("'") ? (object)parts[2].Trim('\'') : decimal.Parse(parts[2], CultureInfo.InvariantCulture);
                    command.FilterDescriptors.Add(new FilterDescriptor { Member = parts[0], Operator = Operators[parts[1]], Value = operand });
                }
            }
            return command;
        }

        private static IEnumerable<KeyValuePair<string, ListSortDirection>> Sorts(string text)
        {
            if (string.IsNullOrEmpty(text)) yield break;
            foreach (string item in text.Split('~'))
            {
                string[] parts = item.Split('-');
                yield return new KeyValuePair<string, ListSortDirection>(parts[0],
                    parts.Length > 1 && parts[1] == "desc" ? ListSortDirection.Descending : ListSortDirection.Ascending);
            }
        }
    }
}

namespace Telerik.Web.Mvc.Extensions
{
    public static class ExpressionBuilder
    {
        /// <summary>The predicate that holds when every filter does.</summary>
        public static Expression<Func<T, bool>> Expression<T>(IList<IFilterDescriptor> filterDescriptors)
        {
            var item = System.Linq.Expressions.Expression.Parameter(typeof(T), "item");
            Expression body = System.Linq.Expressions.Expression.Constant(true);
            foreach (FilterDescriptor filter in filterDescriptors.Cast<FilterDescriptor>())
            {
                body = System.Linq.Expressions.Expression.AndAlso(body, Condition(System.Linq.Expressions.Expression.Property(item, filter.Member), filter));
            }
            return System.Linq.Expressions.Expression.Lambda<Func<T, bool>>(body, item);
        }

        private static Expression Condition(MemberExpression member, FilterDescriptor filter)
        {
            Type type = member.Type;
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            if (plain == typeof(string))
            {
                var text = System.Linq.Expressions.Expression.Constant(Convert.ToString(filter.Value, CultureInfo.InvariantCulture));
                var notNull = System.Linq.Expressions.Expression.NotEqual(member, System.Linq.Expressions.Expression.Constant(null, typeof(string)));
                switch (filter.Operator)
                {
                    case FilterOperator.StartsWith:
                    case FilterOperator.EndsWith:
                    case FilterOperator.Contains:
                        var method = typeof(string).GetMethod(filter.Operator.ToString(), new[] { typeof(string) });
                        return System.Linq.Expressions.Expression.AndAlso(notNull, System.Linq.Expressions.Expression.Call(member, method, text));
                    case FilterOperator.IsEqualTo:
                        return System.Linq.Expressions.Expression.Equal(member, text);
                    case FilterOperator.IsNotEqualTo:
                        return System.Linq.Expressions.Expression.NotEqual(member, text);
                }
                var compare = System.Linq.Expressions.Expression.Call(typeof(string).GetMethod("CompareOrdinal", new[] { typeof(string), typeof(string) }), member, text);
                return Compare(compare, System.Linq.Expressions.Expression.Constant(0), filter.Operator);
            }
            object converted = Convert.ChangeType(filter.Value, plain, CultureInfo.InvariantCulture);
            return Compare(member, System.Linq.Expressions.Expression.Constant(converted, type), filter.Operator);
        }

        private static Expression Compare(Expression left, Expression right, FilterOperator op)
        {
            switch (op)
            {
                case FilterOperator.IsEqualTo: return System.Linq.Expressions.Expression.Equal(left, right);
                case FilterOperator.IsNotEqualTo: return System.Linq.Expressions.Expression.NotEqual(left, right);
                case FilterOperator.IsLessThan: return System.Linq.Expressions.Expression.LessThan(left, right);
                case FilterOperator.IsLessThanOrEqualTo: return System.Linq.Expressions.Expression.LessThanOrEqual(left, right);
                case FilterOperator.IsGreaterThan: return System.Linq.Expressions.Expression.GreaterThan(left, right);
                case FilterOperator.IsGreaterThanOrEqualTo: return System.Linq.Expressions.Expression.GreaterThanOrEqual(left, right);
                default: throw new NotSupportedException("Operator " + op + " does not apply to " + left.Type.Name);
            }
        }
    }
}
