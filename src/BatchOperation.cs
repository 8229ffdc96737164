using UnityEngine;

/// <summary>
/// 批量操作任务
/// </summary>
public class BatchOperation
{
    
}
