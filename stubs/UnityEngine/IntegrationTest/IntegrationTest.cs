// Stand-in for Unity's integration test tools.
using System;

public static class IntegrationTest
{
    public class TimeoutAttribute : Attribute { public TimeoutAttribute(float seconds) { } }
    public class DynamicTestAttribute : Attribute { public DynamicTestAttribute(string group) { } }
}
