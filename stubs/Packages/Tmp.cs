namespace Stub { class A {} }
