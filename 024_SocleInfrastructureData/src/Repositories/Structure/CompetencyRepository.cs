/*
 * Gives access to competencies and their translations in the shared context: specification-based
 * search and paging, lookup by key, deletion, and creation of new entities. Every change only
 * marks the context and is written when that context is saved.
 */
using System.Collections.Generic;
using System.Linq;
using Seedwork.DomainModel.Specifications;
using Seedwork.Infrastructure.EF;
using Socle.DomainModel.Structure.CompetencyBlock;

namespace Socle.Infrastructure.Data.Repositories.Structure
{
    public class CompetencyRepository : EFRepositoryBase<JaltaRelDbContext>, ICompetencyRepository
    {
        public CompetencyRepository(JaltaRelDbContext context) : base(context)
        {
        }

        public IPageResult<Competency> Paginate(ISpecification<Competency> specification)
        {
            return _context.Competencies.Where(specification.SatisfiedBy()).Page(specification.PaginedBy());
        }

        public IEnumerable<Competency> Search(ISpecification<Competency> specification)
        {
            return _context.Competencies.Where(specification.SatisfiedBy()).AsEnumerable();
        }

        public Competency Get(int id)
        {
            return _context.Competencies.Find(id);
        }

        public bool Delete(int id)
        {
            // Get returns null for an unknown id, and Remove rejects null by throwing. So this
            // method either returns true or throws, and the row is deleted only on the next save.
            _context.Competencies.Remove(Get(id));
            return true;
        }

        public CompetencyTranslation CreateTranslation() {
            // The translation is created and marked Added with nothing set on it here; the caller
            // links it to its competency before saving.
            return _context.CompetenciesTranslations.Add(_context.CompetenciesTranslations.Create());            
        }

        public Competency Create() {
            return _context.Competencies.Add(_context.Competencies.Create());
        }

        /// <summary>
        /// An instance built by the caller is not a proxy, so unlike one from Create it has no lazy
        /// loading of its navigation properties.
        /// </summary>
        public Competency Add(Competency competency) {
            return _context.Competencies.Add(competency);
        }
    }
}
