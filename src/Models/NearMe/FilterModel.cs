/*
 * A near-me search filter: nine bool flags, a Distance that starts at 3, optional MinPrice and
 * MaxPrice that stay null until set, and CatIds, a list of ids as strings that starts null.
 */
using System.Collections.Generic;

namespace DalriRa.Models.NearMe
{
    public class FilterModel
    {
        public bool Cocuk { get; set; }

        public bool Diger { get; set; }

        public bool EgitimKurs { get; set; }

        public bool Eglence { get; set; }

        public bool ProfesyonelHizmetler { get; set; }

        public bool SaglikGuzellikKisiselBakim { get; set; }

        public bool Turizm { get; set; }

        public bool Urun { get; set; }

        public bool YemeIcme { get; set; }

        public int Distance { get; set; } = 3;

        public decimal? MinPrice { get; set; }

        public decimal? MaxPrice { get; set; }

        public List<string> CatIds { get; set; }
    }
}
