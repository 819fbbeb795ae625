using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Test 스크립트
/// </summary>
public class TestScript  {    

    /// <summary>
    /// The number of simulations that ShowTestLog divides by; it is never reset.
    /// </summary>
    public static int TestCnt = 10000;
    public static int LoopCnt = 0;    
    public static int WorkCnt = 0;
    public static int SetColorCnt = 0;
    public static float StartTime = 0;
    public static float EndTime = 0;

    
    /// <summary>
    /// Test변수 Init
    /// </summary>
    public static void Init()
    {
        // The timestamps are not reset here, so they carry over between runs.
        LoopCnt = 0;       
        WorkCnt = 0;
        SetColorCnt = 0;
    }

    /// <summary>
    /// Test 절차대로 위에 함수 호출하고 마지막에 이함수 호출해서 결과 값 보여주자    
    /// </summary>
    public static void ShowTestLog()
    {
        Debug.Log("시뮬레이션횟수 : " + TestCnt);
        Debug.Log("총루프반복횟수 : " + LoopCnt);
        Debug.Log("블럭단위작업횟수 : " + WorkCnt);
        Debug.Log("총타입바꾼횟수 : " + SetColorCnt);
        float resultTime = EndTime - StartTime;
        Debug.Log("걸린 시간 : " + resultTime.ToString());
        // Average loops per simulation; with LoopCnt 25000 and TestCnt 10000 it logs 2.5.
        Debug.Log("1회당루프횟수 : " + (float)LoopCnt / TestCnt);
    }
}
