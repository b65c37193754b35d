/*
 * Declares an upgrade class whose only member is an empty constructor, so creating one does
 * nothing.
 */
using Dapper;
using JalviNo.Dinner.Store.Services.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace JalviNo.Dinner.Store.Services.Preparation.Upgrade
{
	public class SqlUpgrade_5_01_04
	{
		public SqlUpgrade_5_01_04()
		{
		}
	}
}
