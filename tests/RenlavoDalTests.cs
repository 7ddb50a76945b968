using System.Collections.Generic;
using RENLAVO.DAL;
using Xunit;

namespace Tests
{
    public class RenlavoDalTests
    {
        [Fact]
        public void ProcedureToString_QuotesStringsAndNotNumbers()
        {
            var text = DalMng.ProcedureToString("spGetUnit", new Dictionary<string, object> { { "name", "abc" }, { "id", 42 } });
            Assert.Equal("spGetUnit: @name='abc', @id=42, ", text);
        }
    }
}
