/*
 * Checks two pieces of the member domain directly, with no service host: a member search
 * specification keeps its paging object, sorts by member_id and applies the country and email
 * filters together. A validation failure becomes a fault whose detail type matches the one the
 * service contract declares.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using log4net;
using Seedwork.DomainModel.Business;
using Socle.Contract.MemberBlock;
using Socle.DistributedService.Exceptions;
using Socle.DomainModel.Core.MemberBlock;
using Xunit;

namespace Tests.Socle
{
    public class SocleTests
    {
        [Fact]
        public void CombinedSearchKeepsItsPagingAndAllItsFilters()
        {
            var search = new MemberSearch { Country = "FR", Email = "a@b.fr", PageIndex = 1, PageSize = 10 };
            var specification = MemberSpecification.SearchMember(search);
            Assert.Same(search, specification.PaginedBy());
            Assert.Equal("member_id", specification.SortedBy().SortingPropertyName);
            var members = new[] { new Member { Country = "FR", Email = "a@b.fr" }, new Member { Country = "FR", Email = "c@d.fr" }, new Member { Country = "BE", Email = "a@b.fr" } };
            // Only the first member passes both filters. The second fails on email and the third
            // on country, so combining the filters with AND leaves exactly one.
            Assert.Single(members.AsQueryable().Where(specification.SatisfiedBy()));
        }

        [Fact]
        public void BusinessErrorsBecomeTheFaultTheContractDeclares()
        {
            var exception = Assert.Throws<BusinessException>(() => new Member { Email = "a@b.fr" }.Validate().ThrowBusinessExceptionIfError());
            var fault = Assert.Throws<FaultException<Dictionary<string, string[]>>>(() => ManagerException.ThrowException(LogManager.GetLogger(typeof(SocleTests)), exception));
            // The keys are the validation messages, compared in order, so both missing names must
            // be reported, with LastName first.
            Assert.Equal(new[] { "LastName missing", "FirstName missing" }, fault.Detail.Keys);
            var declared = typeof(IMemberService).GetMethod("UpdateMember").GetCustomAttribute<FaultContractAttribute>().DetailType;
            Assert.Equal(declared, fault.Detail.GetType());
        }
    }
}
