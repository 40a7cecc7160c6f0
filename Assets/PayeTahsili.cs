using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one grade's books. The grade name is kept as this object's name.
/// </summary>
public class PayeTahsili : MonoBehaviour
{
    public List<Book> books;
    /// <summary>
    /// One image per book and one per chapter, as counted by GradeInfos.
    /// </summary>
    public int AllImageCount;
}
