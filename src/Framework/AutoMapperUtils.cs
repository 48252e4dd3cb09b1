/*
 * Extension methods that map the data of a page or a single response to another type with
 * AutoMapper, keeping TotalCount.
 */
using System.Collections.Generic;
using AutoMapper;
using GALREVAN.Framework.ApiUtils.Responses;

namespace GALREVAN.Framework.ApiUtils.Utils;

public static class AutoMapperUtils
{
    public static ResponsePagination<TDest> AutoMap<TSource, TDest>(this ResponsePagination<TSource> source) =>
        new(MapperOf<TSource, TDest>.Mapper.Map<List<TDest>>(source.Data), source.TotalCount);

    /// <summary>
    /// Null data skips mapping and gives default, which is null for reference types.
    /// </summary>
    public static ResponseObject<TDest> AutoMap<TSource, TDest>(this ResponseObject<TSource> source) =>
        new(source.Data is null ? default : MapperOf<TSource, TDest>.Mapper.Map<TDest>(source.Data));

    // One mapper per pair of types, built on first use.
    private static class MapperOf<TSource, TDest>
    {
        /// <summary>
        /// The map uses only AutoMapper's name-matching conventions.
        /// </summary>
        public static readonly IMapper Mapper =
            new MapperConfiguration(cfg => cfg.CreateMap<TSource, TDest>()).CreateMapper();
    }
}
