using System.Collections.Generic;

namespace GALREVAN.Framework.ApiUtils.Responses;

// One page of items and the count of all matching entries.
public record ResponsePagination<T>(List<T> Data, int TotalCount);

// One item, or none when it was not found.
public record ResponseObject<T>(T? Data);
