/*
 * Declares storage operations for competencies: specification-driven search and pagination, fetch
 * and delete by id, factories for new competencies and translations, and Add.
 */
using Seedwork.DomainModel.Specifications;
using System.Collections.Generic;

namespace Socle.DomainModel.Structure.CompetencyBlock
{
    public interface ICompetencyRepository
    {
        IEnumerable<Competency> Search(ISpecification<Competency> specification);

        IPageResult<Competency> Paginate(ISpecification<Competency> specification);

        Competency Get(int id);

        bool Delete(int id);

        CompetencyTranslation CreateTranslation();

        Competency Create();

        Competency Add(Competency competency);
    }
}
