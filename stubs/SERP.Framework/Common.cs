// Replacement of the maker's framework library (SERP.Framework.Common).
using AutoMapper;

namespace SERP.Framework.Common
{
    public static class AutoMapperUtils
    {
        /// <summary>A mapper that copies every member.</summary>
        public static IMapper GetMapper<TSource, TDestination>()
        {
            return new MapperConfiguration(cfg => cfg.CreateMap<TSource, TDestination>()).CreateMapper();
        }

        /// <summary>A mapper that skips the source members that are null.</summary>
        public static IMapper GetIgnoreNullMapper<TSource, TDestination>()
        {
            return new MapperConfiguration(cfg => cfg.CreateMap<TSource, TDestination>()
                .ForAllMembers(options => options.Condition((source, destination, member) => member != null))).CreateMapper();
        }
    }
}
