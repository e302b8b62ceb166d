# make test: builds everything, stand-ins included, and runs the tests under Xvfb.
# make run:  builds and starts the service application with the stand-ins.

STUBS = stubs/libWinIo64.so stubs/libuser32.so stubs/ptyserial.so
APP = GarveVex.ServiceApplication/bin/Debug/net48/GarveVex.ServiceApplication.exe
WINIO_PHYSMEM ?= /tmp/garvevex-physmem
TEST_DATA = $(CURDIR)/tests/bin/data

.PHONY: stubs build test run clean

stubs: $(STUBS)

stubs/libWinIo64.so: stubs/winio.c
stubs/libuser32.so: stubs/user32.c
stubs/ptyserial.so: stubs/ptyserial.c
$(STUBS):
	gcc -Wall -O2 -shared -fPIC -o $@ $< -ldl

build: stubs
	dotnet build tests/GarveVex.Tests.csproj

test: build
	rm -rf $(TEST_DATA) && mkdir -p $(TEST_DATA)/registry
	xvfb-run -a env LD_LIBRARY_PATH=$(CURDIR)/stubs LD_PRELOAD=$(CURDIR)/stubs/ptyserial.so \
		WINIO_PHYSMEM=$(TEST_DATA)/physmem MONO_REGISTRY_PATH=$(TEST_DATA)/registry \
		dotnet test tests/GarveVex.Tests.csproj --no-build

run: stubs
	dotnet build GarveVex.ServiceApplication/GarveVexServiceApplication.csproj
	$(if $(DISPLAY),,xvfb-run -a) env LD_LIBRARY_PATH=$(CURDIR)/stubs WINIO_PHYSMEM=$(WINIO_PHYSMEM) mono $(APP)

clean:
	rm -f $(STUBS)
	rm -rf */bin */obj
