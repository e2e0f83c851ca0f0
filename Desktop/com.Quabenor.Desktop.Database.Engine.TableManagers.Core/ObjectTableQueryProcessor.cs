/*
 * Evaluates an ObjectQueryFilter against an in-memory dictionary of rows keyed by ID and gathers
 * the matching rows into a ResultSet. The filter is enumerated as OR blocks, each a list of AND
 * items. ExecuteQuery reads each item's property from the row by reflection and sends it through
 * ProcessValue. ProcessValue hands string operators to ProcessStringQuery and all other operators
 * to ProcessGeneralQuery, and it expands array properties so that any element can satisfy an item.
 * A row is kept when some block passes entirely, or, when the query's NOT is set, when no block
 * does. HasRows reuses ExecuteQuery with a one-row limit and no cloning.
 */
using System;
using System.Collections.Generic;
using com.Quabenor.Common.Controls.Objects;
using com.Quabenor.Desktop.Database.Engine.Models;
using com.Quabenor.Desktop.Database.Engine.QueryManagement;
using com.Quabenor.Desktop.Database.Engine.QueryManagement.Filters;

namespace com.Quabenor.Desktop.Database.Engine.TableManagers.Core
{
    /// <summary>
    /// ModelType is constrained to BaseObjectModel so every row exposes the ID that keys the result
    /// set. The class has no fields, so one instance can serve any number of calls.
    /// </summary>
    internal class ObjectTableQueryProcessor<ModelType> where ModelType : BaseObjectModel, IModel, new()
    {
        #region Delegates

        /// <summary>
        /// Tests one filter item against a single value. The parameter is contravariant so
        /// ProcessValue can drive either ProcessStringQuery with strings or ProcessGeneralQuery
        /// with IComparable values.
        /// </summary>
        private delegate bool QueryProcessor<in ObjectType>(ObjectQueryFilterItem filterItem, ObjectType comparableObject);
        #endregion

        #region Public Methods
        internal bool HasRows<QueryType>(QueryType query, ITableManager table, IDictionary<long, ModelType> rawRows) where QueryType : ObjectQueryFilter, IQueryFilter

        {
            if (rawRows.Count < 1)
                return false;

            ObjectQueryFilter tableQuery = query;

            // no filters provided
            if (tableQuery.Count < 1)
            {
                return (rawRows.Count > 0);
            }


            // A limit of 1 stops the scan at the first match, and cloning is skipped because only
            // the existence of a row is needed.
            ResultSet<ModelType> q = ExecuteQuery(query, table, rawRows, 1, false);

            return q.HasData();
        }

        /// <summary>
        /// maxRowsToReturn is compared for equality after each add, so a value of 0 or below never
        /// matches and every qualifying row is returned. With CloneResults set, each returned row
        /// is a deep copy; otherwise the stored instance itself is returned.
        /// </summary>
        internal ResultSet<ModelType> ExecuteQuery<QueryType>(QueryType query, ITableManager table, IDictionary<long, ModelType> rawRows, int maxRowsToReturn, bool CloneResults) where QueryType : ObjectQueryFilter, IQueryFilter
        {
            // The row dictionary itself is the lock object, so other code that locks the same
            // dictionary is held off while the rows are scanned.
            lock (rawRows)
            {
                var resultSet = new ResultSet<ModelType>(query, table);

                // An empty table yields an empty result set that still carries the query and the
                // table.
                if (rawRows.Count < 1)
                    return resultSet;

                var tableQuery = (ObjectQueryFilter)query;

                // no filters provided
                if (tableQuery.Count < 1)
                {
                    foreach (ModelType row in rawRows.Values)
                    {
                        // The result is keyed by ID, so a row whose ID is already present is
                        // skipped rather than making Add throw.
                        if (!resultSet.Rows.ContainsKey(row.ID))
                        {
                            ModelType tm = !(CloneResults) ? row : ObjectCloner.DeepClone<ModelType>(row);
                            resultSet.Rows.Add(tm.ID, tm);

                            if (resultSet.Rows.Count == maxRowsToReturn)
                                break;
                        }
                    }
                    return resultSet;
                }

                foreach (long key in rawRows.Keys)
                {
                    if (rawRows.ContainsKey(key))
                    {
                        ModelType model = rawRows[key];
                        // passed becomes true only after a block whose items all succeeded. A
                        // block with no items therefore never matches, because passed is still
                        // false from the start or from the previous failed block.
                        bool passed = false;

                        // scan with OR Logic
                        foreach (LinkedList<ObjectQueryFilterItem> filtersOR in tableQuery)
                        {
                            foreach (ObjectQueryFilterItem filterAndItem in filtersOR)
                            {
                                // The value is read through the item's PropertyInfo, so the
                                // property must belong to ModelType or GetValue throws.
                                object comparisonObject = filterAndItem.PropertyInfo.GetValue(model, null);
                                object childObject = null;

                                if (comparisonObject == null)
                                {
                                    // A null property value satisfies only an Equals item whose
                                    // Value is also null. Any other item fails the block; for
                                    // example, a null string with StringContains fails without
                                    // reaching ProcessStringQuery.
                                    if (filterAndItem.Value == null && filterAndItem.QueryOperator == ObjectQueryOperator.Equals)
                                    {
                                        passed = true;
                                        continue;
                                    }
                                    
                                    passed = false;
                                    break;
                                }

                                // For arrays, the first element serves only as a type sample and
                                // as the marker that the value is a collection, and ProcessValue
                                // then tests every element. An empty array fails the item whatever
                                // the operator.
                                if (comparisonObject.GetType().IsArray)
                                {
                                    if (((Array)comparisonObject).Length < 1)
                                    {
                                        passed = false;
                                        break;
                                    }
                                    childObject = ((Array)comparisonObject).GetValue(0);
                                }

                                // These ten operators are exactly the ten cases in
                                // ProcessStringQuery. Every other operator is compared through
                                // IComparable.
                                if ((filterAndItem.QueryOperator == ObjectQueryOperator.StringContains) ||
                                    (filterAndItem.QueryOperator == ObjectQueryOperator.StringContainsCaseInsensitive) ||
                                    (filterAndItem.QueryOperator == ObjectQueryOperator.StringEndsWith) ||
                                    (filterAndItem.QueryOperator == ObjectQueryOperator.StringEndsWithCaseInsensitive) ||
                                    (filterAndItem.QueryOperator == ObjectQueryOperator.StringEqualsCaseInsensitive) ||
                                    (filterAndItem.QueryOperator == ObjectQueryOperator.StringLength) ||
                                    (filterAndItem.QueryOperator == ObjectQueryOperator.StringLengthMax) ||
                                    (filterAndItem.QueryOperator == ObjectQueryOperator.StringLengthMin) ||
                                    (filterAndItem.QueryOperator == ObjectQueryOperator.StringStartsWith) ||
                                    (filterAndItem.QueryOperator == ObjectQueryOperator.StringStartsWithCaseInsensitive))
                                {
                                    if (ProcessValue<string>(comparisonObject, childObject, filterAndItem, ProcessStringQuery))
                                    {
                                        passed = true;
                                    }
                                    else
                                    {
                                        passed = false;
                                        break;
                                    }

                                }
                                else
                                {
                                    if (ProcessValue<IComparable>(comparisonObject, childObject, filterAndItem, ProcessGeneralQuery))
                                    {
                                        passed = true;
                                    }
                                    else
                                    {
                                        passed = false;
                                        break;
                                    }

                                }
                            }

                            // stop processing OR clauses as soon as the row passes 'all' criteria of any single OR block. No need to process additional OR blocks.
                            if (passed)
                                break;
                        }

                        // The row is kept when passed differs from NOT. With NOT set, a row is
                        // returned only if none of its OR blocks passed.
                        if ((query.NOT && !passed) || (!query.NOT && passed))
                        {
                            if (!resultSet.Rows.ContainsKey(model.ID))
                            {
                                ModelType tm = !(CloneResults) ? model : ObjectCloner.DeepClone<ModelType>(model);
                                resultSet.Rows.Add(tm.ID, tm);

                                // stop processing if we met the maximum number of rows requested.
                                if (resultSet.Rows.Count == maxRowsToReturn)
                                    break;
                            }
                        }
                    }
                }

                return resultSet;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns true when the value, or at least one element of a collection, satisfies the
        /// item. Throws ArgumentException when the value, or the collection's first element, is not
        /// a ValueTypeToTest.
        /// </summary>
        private bool ProcessValue<ValueTypeToTest>(object comparisonObject, object childObject, ObjectQueryFilterItem filterAndItem, QueryProcessor<ValueTypeToTest> queryProcessor)
        {
            // An array whose first element is null leaves childObject null, so the array itself is
            // checked here as a scalar. An array is neither a string nor IComparable, so that
            // check throws.
            if (childObject == null && !(comparisonObject is ValueTypeToTest))
            {
                throw new ArgumentException(string.Format("cant compare a field ({0}) that doesnt implement '{1}'.", filterAndItem.PropertyInfo.Name, typeof(ValueTypeToTest).Name), "filterAndItem");
            }

            if (childObject != null && !(childObject is ValueTypeToTest))
            {
                throw new ArgumentException(string.Format("cant compare a field ({0}) that doesnt implement '{1}'.", filterAndItem.PropertyInfo.Name,typeof(ValueTypeToTest).Name), "filterAndItem");
            }

            if (childObject != null)
            {
                bool anyChildPassed = false;
                // Only the first element was type-checked, so a later element of another type
                // makes the foreach cast throw InvalidCastException. The loop stops at the first
                // element that passes.
                foreach (ValueTypeToTest childTestObject in (System.Collections.IEnumerable)comparisonObject)
                {
                    if (queryProcessor(filterAndItem, childTestObject))
                    {
                        anyChildPassed = true;
                        break;
                    }
                }

                if (!anyChildPassed)
                {
                    return false;
                }
            }
            else
            {
                // When no processor is given, the value counts as a match.
                if (queryProcessor != null)
                {
                    return queryProcessor(filterAndItem, (ValueTypeToTest)comparisonObject);
                }
            }

            return true;
        }

        /// <summary>
        /// Every operator uses ordinal comparison except StringContainsCaseInsensitive, which first
        /// upper-cases both strings with the current culture.
        /// </summary>
        private bool ProcessStringQuery(ObjectQueryFilterItem queryFilterItem, string comparisonString)
        {
            switch (queryFilterItem.QueryOperator)
            {
                case ObjectQueryOperator.StringContainsCaseInsensitive:
                    return (comparisonString.ToUpper().Contains(((String)queryFilterItem.Value).ToUpper()));
                case ObjectQueryOperator.StringContains:
                    return (comparisonString.Contains(((String)queryFilterItem.Value)));
                case ObjectQueryOperator.StringEndsWith:
                    return comparisonString.EndsWith((String)queryFilterItem.Value, StringComparison.Ordinal);
                case ObjectQueryOperator.StringEndsWithCaseInsensitive:
                    return (comparisonString.EndsWith((string)queryFilterItem.Value, StringComparison.OrdinalIgnoreCase));
                case ObjectQueryOperator.StringEqualsCaseInsensitive:
                    return (comparisonString.Equals((string)queryFilterItem.Value, StringComparison.OrdinalIgnoreCase));
                case ObjectQueryOperator.StringLength:
                    // The length operators unbox Value as long, so Value must hold a boxed long; a
                    // boxed int throws InvalidCastException. For example, Value 5L with
                    // StringLengthMax accepts "abc" because 3 <= 5.
                    return comparisonString.Length == (long)queryFilterItem.Value;
                case ObjectQueryOperator.StringLengthMax:
                    return comparisonString.Length <= (long)queryFilterItem.Value;
                case ObjectQueryOperator.StringLengthMin:
                    return comparisonString.Length >= (long)queryFilterItem.Value;
                case ObjectQueryOperator.StringStartsWith:
                    return comparisonString.StartsWith((string)queryFilterItem.Value, StringComparison.Ordinal);
                case ObjectQueryOperator.StringStartsWithCaseInsensitive:
                    return comparisonString.StartsWith((string)queryFilterItem.Value, StringComparison.OrdinalIgnoreCase);
                default:
                    // ExecuteQuery routes only the ten operators handled above, so it never
                    // reaches this default.
                    throw new ArgumentException("unhandled string comparison operator", "queryFilterItem");
            }
        }
        /// <summary>
        /// The comparisons run from the filter's Value to the property value, so each operator
        /// reads reversed relative to the CompareTo sign.
        /// </summary>
        private bool ProcessGeneralQuery(ObjectQueryFilterItem queryFilterItem, IComparable comparisonObject)
        {
            // Only non-null property values reach this point, so a null Equals filter cannot match
            // them. A null Value with any other operator fails the IComparable test below and
            // throws.
            if (queryFilterItem.Value == null && queryFilterItem.QueryOperator == ObjectQueryOperator.Equals)
            {
                return false;
            }

            if (!(queryFilterItem.Value is IComparable))
            {
                throw new ArgumentException("unhandled object comparison operator", "queryFilterItem");
            }

            switch (queryFilterItem.QueryOperator)
            {
                case ObjectQueryOperator.GreaterThan:
                    // GreaterThan means the property exceeds Value. For example, property 10
                    // against Value 5 gives 5.CompareTo(10) = -1, which is below 0, so the item
                    // passes.
                    return ((IComparable)queryFilterItem.Value).CompareTo(comparisonObject) < 0;
                case ObjectQueryOperator.LessThan:
                    return ((IComparable)queryFilterItem.Value).CompareTo(comparisonObject) > 0;
                case ObjectQueryOperator.NotEquals:
                    return !(((IComparable)queryFilterItem.Value).CompareTo(comparisonObject) == 0);
                case ObjectQueryOperator.GreaterThanOrEquals:
                    return ((IComparable)queryFilterItem.Value).CompareTo(comparisonObject) <= 0;
                case ObjectQueryOperator.LessThanOrEquals:
                    return ((IComparable)queryFilterItem.Value).CompareTo(comparisonObject) >= 0;
                case ObjectQueryOperator.Equals:
                    // The built-in CompareTo(object) on primitives throws ArgumentException for an
                    // argument of another type, so Value must share the property's type. For
                    // example, a boxed int Value against a long property throws.
                    return ((IComparable)queryFilterItem.Value).CompareTo(comparisonObject) == 0;
                default:
		        	// Each of the six non-string operators has a case above, so ExecuteQuery never
		        	// reaches this default.
		        	throw new ArgumentException("unhandled object comparison operator", "queryFilterItem");
            }
        }
        #endregion
    }
}
